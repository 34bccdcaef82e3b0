/*
 * Tests the tile mesh component and the dragon particles. Each instance owns four vertices and six
 * triangle indices in the component's arrays, which updateMesh copies into the mesh.
 * updateCurrentState, driven by frame time and the grid's tile events, calls the recorded on and
 * off delegates with a coefficient and reports when an event has ended.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RenderingTests
{
	private static readonly Vector3[] QUAD = { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) };
	private static readonly int[] TRIANGLES = { 0, 1, 2, 2, 1, 3 };
	private readonly List<string> calls = new List<string>();

	/// <summary>
	/// Each delegate appends its name and coefficient to calls, so tests compare the order and
	/// values of the callbacks.
	/// </summary>
	private MahjongRenderingComponent.delegateOnEvent Record(string p_name)
	{
		return (coef, material, parent, me, child, grid) => calls.Add(p_name + " " + coef);
	}

	private MahjongRenderingComponent Create(GameObject p_parent)
	{
		MahjongRenderingComponent l_component = new MahjongRenderingComponent(null, null);
		Vector2[] l_uv = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		// Three instances of the quad give 12 vertices and 18 indices; each on and off slot gets a
		// recorder named for it.
		l_component.createGameObject("Tiles", new Material(), p_parent, 3, 2, 4, true,
			QUAD, new Vector3[4], new Color32[4], l_uv, new Vector4[4], l_uv, TRIANGLES,
			Record("adviceOn"), Record("adviceOff"), Record("associatedOn"), Record("associatedOff"),
			Record("fullyOn"), Record("fullyOff"), Record("partiallyOn"), Record("partiallyOff"),
			Record("undoOn"), Record("undoOff"), Record("comboOn"), Record("comboOff"));
		return l_component;
	}

	[Fact]
	public void InstancesArePlacedColouredDegeneratedRestoredAndPushedIntoTheMesh()
	{
		using (new TestWorld())
		{
			GameObject l_parent = new GameObject("Board");
			l_parent.layer = 5;
			l_parent.tag = "Board";
			MahjongRenderingComponent l_tiles = Create(l_parent);
			Assert.Same(l_parent.transform, l_tiles.gameObject.transform.parent);
			Assert.Same(l_tiles.material, l_tiles.gameObject.renderer.material);
			Assert.Equal(new object[] { 5, "Board", 12, 18 }, new object[] { l_tiles.gameObject.layer, l_tiles.gameObject.tag, l_tiles.vertices.Length, l_tiles.triangles.Length });
			// Instance 1 is degenerated before anything is added to it.
			Assert.True(l_tiles.IsInstanceDegenerated(1));

			// Instance 2 owns vertices 8 to 11: its last vertex is quad corner (1, 1, 0) plus
			// offset (10, 0, 0), its bump UV is the given (1, 1), and its indices are the quad's
			// shifted by 8.
			l_tiles.addInstanceWithoutUpdatingMesh(null, 7, 2, new Vector3(10, 0, 0), null);
			Assert.Equal(new Vector3(11, 1, 0), l_tiles.vertices[11]);
			Assert.Equal(new Vector2(1, 1), l_tiles.bump[11]);
			Assert.Equal(new[] { 8, 9, 10, 10, 9, 11 }, l_tiles.triangles[12..18]);
			int l_firstVertex = -1;
			// The delegate gets the instance's first vertex, 1 × 4 = 4, and may write into the UV
			// arrays there.
			l_tiles.addInstanceWithoutUpdatingMesh(null, 7, 1, new Vector3(0, 0, 3),
				(grid, tile, first, diffuse, bump, tangents) => { l_firstVertex = first; diffuse[first] = new Vector2(9, 9); });
			Assert.Equal(4, l_firstVertex);
			Assert.Equal(new Vector2(9, 9), l_tiles.diffuse[4]);

			// The new position replaces the earlier offset rather than adding to it: vertex 9
			// becomes (1, 0, 0) + (0, 5, 0) = (1, 5, 0). The colour reaches only instance 2's
			// vertices 8 to 11, leaving vertex 7 of instance 1 at its default.
			l_tiles.UpdateInstancePosition(2, new Vector3(0, 5, 0));
			l_tiles.UpdateInstanceColor(2, new Color32(255, 0, 0, 255));
			Assert.Equal(new Vector3(1, 5, 0), l_tiles.vertices[9]);
			Assert.Equal(new Color32(255, 0, 0, 255), l_tiles.colors[11]);
			Assert.Equal(new Color32(), l_tiles.colors[7]);

			// All six indices collapse to the instance's first vertex, 8, so its triangles have no
			// area.
			l_tiles.degenerateInstanceWithoutUpdatingMesh(2);
			Assert.True(l_tiles.IsInstanceDegenerated(2));
			Assert.Equal(new[] { 8, 8, 8, 8, 8, 8 }, l_tiles.triangles[12..18]);
			l_tiles.restoreInstanceWithoutUpdatingMesh(2);
			Assert.False(l_tiles.IsInstanceDegenerated(2));

			Vector3[] l_vertices = { new Vector3(5, 5, 5), new Vector3(6, 5, 5), new Vector3(5, 6, 5), new Vector3(6, 6, 5) };
			// Instance 0 takes the vertices as given, without an offset, and its indices are the
			// quad's shifted by 0.
			l_tiles.addInstanceWithoutUpdatingMeshJustVerticiesAndDiffusePlusAutoTriangle(0, l_vertices, new Vector2[4]);
			Assert.Equal(l_vertices, l_tiles.vertices[0..4]);
			Assert.Equal(TRIANGLES, l_tiles.triangles[0..6]);

			// The mesh is taken before the update, so the checks show updateMesh writing into this
			// same mesh.
			Mesh l_mesh = l_tiles.gameObject.GetComponent<MeshFilter>().mesh;
			l_tiles.updateMesh(MahjongRenderingComponent.UpdateMesh.FULL);
			Assert.Equal(new object[] { l_tiles.vertices, l_tiles.diffuse, l_tiles.bump, l_tiles.normals, l_tiles.colors, l_tiles.tangents, l_tiles.triangles },
				new object[] { l_mesh.vertices, l_mesh.uv, l_mesh.uv1, l_mesh.normals, l_mesh.colors32, l_mesh.tangents, l_mesh.triangles });
			// Fresh zeroed arrays differ from what the mesh holds, so matching them afterwards
			// shows that each partial mode copies its own arrays: vertices and UVs, colours, then
			// triangles.
			l_tiles.vertices = new Vector3[12];
			l_tiles.diffuse = new Vector2[12];
			l_tiles.colors = new Color32[12];
			l_tiles.triangles = new int[18];
			l_tiles.updateMesh(MahjongRenderingComponent.UpdateMesh.VERTICIES_AND_DIFFUSE);
			l_tiles.updateMesh(MahjongRenderingComponent.UpdateMesh.COLORS32);
			l_tiles.updateMesh(MahjongRenderingComponent.UpdateMesh.TRIANGLES);
			Assert.Equal(new object[] { l_tiles.vertices, l_tiles.diffuse, l_tiles.colors, l_tiles.triangles },
				new object[] { l_mesh.vertices, l_mesh.uv, l_mesh.colors32, l_mesh.triangles });
		}
	}

	/// <summary>
	/// A component showing the event of tile 4, switched on and updated half-way, then left on
	/// until its coefficient is full.
	/// </summary>
	private MahjongRenderingComponent BeginEvent(MahjongGrid p_grid, MahjongGrid.BoardEvent p_event)
	{
		MahjongRenderingComponent l_tiles = Create(new GameObject("Board"));
		l_tiles.tile1 = 4;
		l_tiles.eventConcerned = p_event;
		// The event is set on tile 4, the component's tile1; after 0.25 s the first update has run
		// the on delegate and the event is not yet over.
		p_grid.setTileEvent(4, p_event, true);
		EngineLoop.Frame(0.25f);
		Assert.False(l_tiles.updateCurrentState(p_grid));
		EngineLoop.Frame(0.5f);
		return l_tiles;
	}

	[Theory]
	[InlineData(MahjongGrid.BoardEvent.BOARD_EVENT_NEW_ADVICE, "advice", 0.5f)]
	[InlineData(MahjongGrid.BoardEvent.BOARD_EVENT_COMBO, "combo", 0.5f)]
	[InlineData(MahjongGrid.BoardEvent.BOARD_EVENT_NEW_FULLY_SELECTED, "fully", 0.25f)]
	[InlineData(MahjongGrid.BoardEvent.BOARD_EVENT_NEW_PARTIALLY_SELECTED, "partially", 0.25f)]
	public void AnEventRunsItsOnThenOffDelegateAndEndsOnceFadedOut(MahjongGrid.BoardEvent p_event, string p_name, float p_halfWay)
	{
		using (new TestWorld())
		{
			MahjongGrid l_grid = new MahjongGrid(1);
			MahjongRenderingComponent l_tiles = BeginEvent(l_grid, p_event);
			// After clearing, the first update runs the off delegate at the value the on delegate
			// last had; 0.5 s later it runs once more at 0, returns true and deactivates the
			// object.
			l_grid.setTileEvent(4, p_event, false);
			EngineLoop.Frame(0.25f);
			Assert.False(l_tiles.updateCurrentState(l_grid));
			Assert.True(l_tiles.gameObject.activeSelf);
			EngineLoop.Frame(0.5f);
			Assert.True(l_tiles.updateCurrentState(l_grid));
			Assert.False(l_tiles.gameObject.activeSelf);
			// After 0.25 s the advice and combo coefficients stand at 0.5 and the selection ones
			// at 0.25.
			Assert.Equal(new[] { p_name + "On " + p_halfWay, p_name + "Off " + p_halfWay, p_name + "Off 0" }, calls);
		}
	}

	[Theory]
	[InlineData(MahjongGrid.BoardEvent.BOARD_EVENT_NEW_ASSOCIATION, "associatedOn 0.5", "associatedOn 1")]
	[InlineData(MahjongGrid.BoardEvent.BOARD_EVENT_UNDO, "undoOn 0.5", "undoOff 1")]
	public void AnAssociationOrAnUndoEndsOnceFullyShownUnlessItsOwnerManagesIt(MahjongGrid.BoardEvent p_event, string p_first, string p_last)
	{
		using (new TestWorld())
		{
			MahjongGrid l_grid = new MahjongGrid(1);
			MahjongRenderingComponent l_tiles = BeginEvent(l_grid, p_event);
			// The coefficient is full here; while isManageActiveToFalse is set, the update calls
			// the delegate but neither ends the event nor deactivates the object, and once it is
			// cleared the next update does both.
			l_tiles.isManageActiveToFalse = true;
			Assert.False(l_tiles.updateCurrentState(l_grid));
			Assert.True(l_tiles.gameObject.activeSelf);
			l_tiles.isManageActiveToFalse = false;
			Assert.True(l_tiles.updateCurrentState(l_grid));
			Assert.False(l_tiles.gameObject.activeSelf);
			// At full coefficient an association keeps calling its on delegate, while an undo
			// calls its off delegate.
			Assert.Equal(new[] { p_first, p_last, p_last }, calls);
		}
	}

	[Fact]
	public void AUserEventCallsTheCustomDelegateAnInactiveComponentIsSkippedAndAMissingTileIsLogged()
	{
		using (TestWorld l_world = new TestWorld())
		{
			MahjongRenderingComponent l_tiles = Create(new GameObject("Board"));
			MahjongGrid l_grid = new MahjongGrid(1);
			l_tiles.delegateCustom = Record("custom");
			l_tiles.tile1 = 2;
			l_tiles.eventConcerned = MahjongGrid.BoardEvent.BOARD_EVENT_USER_DEFINED;
			// A user-defined event calls delegateCustom with coefficient 0 and does not end.
			Assert.False(l_tiles.updateCurrentState(l_grid));
			l_tiles.gameObject.SetActive(false);
			// The inactive object gets no call until isReadyToBeActivated is set, so only two
			// calls are recorded.
			l_tiles.updateCurrentState(l_grid);
			l_tiles.isReadyToBeActivated = true;
			l_tiles.updateCurrentState(l_grid);
			Assert.Equal(new[] { "custom 0", "custom 0" }, calls);

			// With tile1 at -1 the update logs an error, which TestWorld collects.
			l_tiles.tile1 = -1;
			l_tiles.updateCurrentState(l_grid);
			Assert.Equal(new[] { "MahjongRenderingComponent: Error because tile1 should exist" }, l_world.errors);
		}
	}

	[Fact]
	public void TheDragonParticlesClearTheirOwnMeshOnStart()
	{
		using (new TestWorld())
		{
			GameObject l_dragon = new GameObject("Dragon", typeof(MeshFilter));
			Mesh l_mesh = l_dragon.GetComponent<MeshFilter>().mesh;
			l_mesh.vertices = QUAD;
			l_mesh.triangles = TRIANGLES;
			l_dragon.AddComponent<ParticlesMeshDragon>();
			// One frame runs the component's start, which empties the MeshFilter's mesh.
			EngineLoop.Frame(0.1f);
			Assert.Null(l_mesh.triangles);
			Assert.Null(l_mesh.vertices);
		}
	}
}
