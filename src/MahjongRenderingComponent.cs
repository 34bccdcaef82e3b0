/*
 * Keeps one Unity mesh that holds many copies of a template geometry, one per instance, in
 * CPU-side arrays laid out instance after instance. createGameObject stores the template, creates
 * the GameObject, allocates arrays for all instances and resets them. The instance methods then
 * write, move, recolor, hide or restore single instances in those arrays, and updateMesh copies
 * the chosen arrays into the Mesh. updateCurrentState ties the component to a MahjongGrid event on
 * tile1, calling the matching on or off delegate each time and deactivating the GameObject once
 * the event has ended.
 */
using UnityEngine;

public class MahjongRenderingComponent {
	/// <summary>
	/// Fills diffuse, bump and tangents for a whole instance; despite its parameter name, the third
	/// int it receives is the instance's first vertex index.
	/// </summary>
	public delegate void UpdateBoardRenderingComponentsUVs( MahjongGrid p_mahjongGrid, int p_tileIndex, int p_instanceIndex, Vector2[]p_diffuse, Vector2[]p_bump, Vector4[]p_tangent );
	/// <summary>
	/// Fixed at 10 entries, the count that resetState clears.
	/// </summary>
	public int[] userIntArray1 = new int[ 10 ];
	public int[] userIntArray2 = new int[ 10 ];

	//Callables
	public delegate void delegateOnEvent( float p_coef01, Material p_material, MahjongRenderingComponent p_parent, MahjongRenderingComponent p_this, MahjongRenderingComponent p_child, MahjongGrid p_mahjongGrid );
	/// <summary>
	/// Called with the event's 0..1 time coefficient and the component's material, parent, itself
	/// and child, so an effect can animate the material or the neighbouring components.
	/// </summary>
	private delegateOnEvent delegateAdviceOnUpdate;
	private delegateOnEvent delegateAdviceOffUpdate;
	private delegateOnEvent delegateAssociatedOnUpdate;
	private delegateOnEvent delegateAssociatedOffUpdate;
	private delegateOnEvent delegateFullySelectedOnUpdate;
	private delegateOnEvent delegateFullySelectedOffUpdate;
	private delegateOnEvent delegatePartiallySelectedOnUpdate;
	private delegateOnEvent delegatePartiallySelectedOffUpdate;
	private delegateOnEvent delegateUndoOnUpdate;
	private delegateOnEvent delegateUndoOffUpdate;
	private delegateOnEvent delegateComboOnUpdate;
	private delegateOnEvent delegateComboOffUpdate;
	public delegateOnEvent delegateCustom;
	private MahjongRenderingComponent parentBoard;
	private MahjongRenderingComponent childBoard;

	//Init arrays
	private Vector3[] initVertices;
	private Vector3[] initNormals;
	private Color32[] initColors;
	private Vector2[] initDiffuse;
	private Vector4[] initTangents;
	private Vector2[] initBump;
	private int[] initTriangles;

	//Arrays
	public Vector3[] vertices;
	public Vector3[] normals;
	public Color32[] colors;
	public Vector2[] diffuse; //v1
	public Vector4[] tangents;
	public Vector2[] bump; //v1
	public int[] triangles;

	//Unity
	private Mesh mesh;

	public enum UpdateMesh {
		TRIANGLES,
		VERTICIES,
		DIFFUSE,
		COLORS32,
		VERTICIES_AND_DIFFUSE,
		FULL
	}

	/// <summary>
	/// The parent and child are only passed on to the event delegates.
	/// </summary>
	public MahjongRenderingComponent( MahjongRenderingComponent p_parent, MahjongRenderingComponent p_child ) {
		parentBoard = p_parent;
		childBoard = p_child;
	}

	/// <summary>
	/// -1 after resetState means no tile.
	/// </summary>
	public int tile1 { get; set; }

	//For associations only
	public int tile2 { get; set; }

	public MahjongGrid.BoardEvent eventConcerned { get; set; }

	public float timeOfCreation { get; set; }

	public float userFloat1 { get; set; }

	public float userFloat2 { get; set; }

	public float userFloat3 { get; set; }

	public float userFloat4 { get; set; }

	public float userFloat5 { get; set; }

	public float userFloat6 { get; set; }

	public float userFloat7 { get; set; }

	public bool isReadyToBeActivated { get; set; }

	public bool isManageActiveToFalse { get; set; }

	public Material material { get; private set; }

	public GameObject gameObject { get; private set; }

	/// <summary>
	/// Returns true only when this call deactivated the GameObject. Nothing happens unless the
	/// object is active or flagged ready to be activated, an event is set and tile1 is valid. For
	/// user-defined events delegateCustom gets a coefficient of 0, and the object is never
	/// deactivated here.
	/// </summary>
	public bool updateCurrentState( MahjongGrid p_mahjongGrid ) {
		bool lReturnedValue = false;
		if ( gameObject.activeSelf || isReadyToBeActivated ) {
			if ( eventConcerned != MahjongGrid.BoardEvent.BOARD_EVENT_NONE ) {
				if ( tile1 >= 0 ) {
					float lTimeCoef = 0;
					bool lIsTileActiveForEvent = false;
					bool lShouldDisableBoardComponent = false;
					delegateOnEvent lDelegateOnEvent = null;
					switch ( eventConcerned ) {
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_ADVICE: {
						lTimeCoef = p_mahjongGrid.getAdviceTimeCoef01OfTile( tile1 );
						lIsTileActiveForEvent = p_mahjongGrid.isTileAdvice( tile1 );
						lDelegateOnEvent = lIsTileActiveForEvent ? delegateAdviceOnUpdate : delegateAdviceOffUpdate;
						
						// An advice effect is deactivated once the tile is no longer advised and
						// its coefficient has reached 0.
						lShouldDisableBoardComponent = !lIsTileActiveForEvent && lTimeCoef <= 0;
						break;
					}
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_ASSOCIATION: {
						lTimeCoef = p_mahjongGrid.getAssociationTimeCoef01OfTile( tile1 );
						lIsTileActiveForEvent = p_mahjongGrid.isTileAssociated( tile1 );
						lDelegateOnEvent = lIsTileActiveForEvent ? delegateAssociatedOnUpdate : delegateAssociatedOffUpdate;
						//We want to make sure the user will see the event before it is deactived
						lShouldDisableBoardComponent = lIsTileActiveForEvent && lTimeCoef >= 1;
						break;
					}
					case MahjongGrid.BoardEvent.BOARD_EVENT_UNDO: {
						lTimeCoef = p_mahjongGrid.getUndoTimeCoef01OfTile( tile1 );
						// Undo has no active flag of its own: the effect runs while the
						// coefficient is below 1, so 0.4 picks the on delegate, while 1 picks the
						// off delegate and deactivates.
						lIsTileActiveForEvent = lTimeCoef < 1;
						lDelegateOnEvent = lIsTileActiveForEvent ? delegateUndoOnUpdate : delegateUndoOffUpdate;
						//We want to make sure the effect is shown at least once (ex: flickering material with low values)
						lShouldDisableBoardComponent = !lIsTileActiveForEvent && lTimeCoef >= 1;
						break;
					}
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_FULLY_SELECTED: {
						lIsTileActiveForEvent = p_mahjongGrid.isTileFullySelected( tile1 );
						
						lTimeCoef = p_mahjongGrid.getFullySelectedTimeOfTile( tile1 );
						lDelegateOnEvent = lIsTileActiveForEvent ? delegateFullySelectedOnUpdate : delegateFullySelectedOffUpdate;
						lShouldDisableBoardComponent = !lIsTileActiveForEvent && lTimeCoef <= 0;
						break;
					}
					case MahjongGrid.BoardEvent.BOARD_EVENT_COMBO: {
						lIsTileActiveForEvent = p_mahjongGrid.isTileComboActivated( tile1 );
						lTimeCoef = p_mahjongGrid.getComboTimeCoef01OfTile( tile1 );
						lDelegateOnEvent = lIsTileActiveForEvent ? delegateComboOnUpdate : delegateComboOffUpdate;
						//We want to make sure the effect is shown at least once (ex: flickering material with low values)
						lShouldDisableBoardComponent = !lIsTileActiveForEvent && lTimeCoef <= 0;
						break;
					}
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_PARTIALLY_SELECTED: {
						lTimeCoef = p_mahjongGrid.getPartiallySelectedTimeOfTile( tile1 );
						lIsTileActiveForEvent = p_mahjongGrid.isTilePartiallySelected( tile1 );
						lDelegateOnEvent = lIsTileActiveForEvent ? delegatePartiallySelectedOnUpdate : delegatePartiallySelectedOffUpdate;
						lShouldDisableBoardComponent = !lIsTileActiveForEvent && lTimeCoef <= 0;
						break;
					}
					case MahjongGrid.BoardEvent.BOARD_EVENT_USER_DEFINED:
						lDelegateOnEvent = delegateCustom;
						break;
						/*Invalid Association not drawn from here*/
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_INVALID_ASSOCIATION:
						break;
					case MahjongGrid.BoardEvent.BOARD_EVENT_NONE:
						break;
					}

					if ( lDelegateOnEvent != null ) {
						lDelegateOnEvent( lTimeCoef, material, parentBoard, this, childBoard, p_mahjongGrid );
					}

					// When isManageActiveToFalse is set, the caller owns deactivation and this
					// method only runs the delegates.
					if ( lShouldDisableBoardComponent && !this.isManageActiveToFalse ) {
						gameObject.SetActive( false );
						lReturnedValue = true;
					}
				}
				else {
					Debug.LogError( "MahjongRenderingComponent: Error because tile1 should exist" );
				}
			}
		}
		return lReturnedValue;
	}

	/// <summary>
	/// Zeroing all indices collapses every instance to vertex 0, so nothing is drawn until
	/// instances are added again; triangles must be allocated, so this cannot follow freeMemory.
	/// </summary>
	public void resetState() {
		tile1 = -1;
		tile2 = -1;
		eventConcerned = MahjongGrid.BoardEvent.BOARD_EVENT_NONE;
		timeOfCreation = 0;
		userFloat1 = 0;
		userFloat2 = 0;
		userFloat3 = 0;
		userFloat4 = 0;
		userFloat5 = 0;
		userFloat6 = 0;
		userFloat7 = 0;

		for ( int i = 0; i < 10; ++i ) {
			userIntArray1[ i ] = 0;
			userIntArray2[ i ] = 0;
		}

		isReadyToBeActivated = false;
		isManageActiveToFalse = false;
		for ( int i = 0, l = triangles.Length; i < l; ++i ) {
			triangles[ i ] = 0;
		}
	}

	/// <summary>
	/// Only drops references, so every method that touches the arrays or the mesh fails afterwards
	/// until createGameObject runs again.
	/// </summary>
	public void freeMemory() {
		initVertices = null;
		initNormals = null;
		initColors = null;
		initDiffuse = null;

		initTangents = null;
		initBump = null;

		initTriangles = null;

		vertices = null;
		normals = null;
		colors = null;
		diffuse = null;

		tangents = null;
		bump = null;

		triangles = null;

		mesh = null;
		material = null;
		gameObject = null;
	}

	/// <summary>
	/// The instance methods only edit the arrays; the Mesh shows nothing new until this is called
	/// for the changed parts. FULL clears the mesh and sets vertices before triangles, since Unity
	/// rejects indices that point past the current vertex count.
	/// </summary>
	public void updateMesh( UpdateMesh p_partToUpdate ) {
		switch ( p_partToUpdate ) {
		case UpdateMesh.VERTICIES_AND_DIFFUSE:
			mesh.vertices = vertices;
			mesh.uv = diffuse;
			break;
		case UpdateMesh.FULL:
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.uv = diffuse;
			mesh.uv1 = bump;
			mesh.normals = normals;
			mesh.colors32 = colors;
			mesh.tangents = tangents;
			mesh.triangles = triangles;
			break;
		case UpdateMesh.VERTICIES:
			mesh.vertices = vertices;
			break;
		case UpdateMesh.DIFFUSE:
			mesh.uv = diffuse;
			break;
		case UpdateMesh.COLORS32:
			mesh.colors32 = colors;
			break;
		case UpdateMesh.TRIANGLES:
			mesh.triangles = triangles;
			break;
		}
	}

	public void addInstanceWithoutUpdatingMesh( MahjongGrid p_mahjongGrid, int p_tileIndex, int p_instanceIndex, Vector3 p_translation, UpdateBoardRenderingComponentsUVs p_fillDiffuseBumpAndTangentsForWholeInstance ) {
		// Example with a 4-vertex, 6-index template: instance 3 writes vertices 12 to 15 and
		// indices 18 to 23, and a template index of 2 becomes 14.
		int lVertexPerInstance = initVertices.Length;
		int lCurrentInstanceStartVertexing = p_instanceIndex * lVertexPerInstance;
		bool lIsBumpToProcess = bump != null;
		for ( int i = 0, l = lVertexPerInstance; i < l; ++i ) {
			int lCurrentVerticeIndex = lCurrentInstanceStartVertexing + i;

			// Without a UV delegate the template UVs are copied; bump and tangents are written
			// only when bump was allocated.
			if ( p_fillDiffuseBumpAndTangentsForWholeInstance == null ) {
				diffuse[ lCurrentVerticeIndex ] = initDiffuse[ i ];
				if ( lIsBumpToProcess ) {
					bump[ lCurrentVerticeIndex ] = initBump[ i ];
					tangents[ lCurrentVerticeIndex ] = initTangents[ i ];
				}
			}

			vertices[ lCurrentVerticeIndex ] = initVertices[ i ] + p_translation;

			normals[ lCurrentVerticeIndex ] = initNormals[ i ]; //do not translate normal vectors
			colors[ lCurrentVerticeIndex ] = initColors[ i ];
		}

		// The delegate runs once after the loop and receives the instance's first vertex index and
		// the whole arrays.
		if ( p_fillDiffuseBumpAndTangentsForWholeInstance != null ) {
			p_fillDiffuseBumpAndTangentsForWholeInstance( p_mahjongGrid, p_tileIndex, lCurrentInstanceStartVertexing, diffuse, bump, tangents );
		}

		int lIndiciesPerInstance = initTriangles.Length;
		int lCurrentInstanceStartIndicing = p_instanceIndex * lIndiciesPerInstance;
		for ( int j = 0, l = lIndiciesPerInstance; j < l; ++j ) {
			int lCurrentIndiceIndex = lCurrentInstanceStartIndicing + j;
			triangles[ lCurrentIndiceIndex ] = initTriangles[ j ] + lCurrentInstanceStartVertexing;
		}
	}

	public void UpdateInstancePosition( int p_instanceIndex, Vector3 p_translation ) {
		// Places the instance at an offset from the template position rather than adding to its
		// current position.
		int lVertexPerInstance = initVertices.Length;
		int lCurrentInstanceStartVertexing = p_instanceIndex * lVertexPerInstance;

		for ( int i = 0, l = lVertexPerInstance; i < l; ++i ) {
			int lCurrentVerticeIndex = lCurrentInstanceStartVertexing + i;
			vertices[ lCurrentVerticeIndex ] = initVertices[ i ] + p_translation;
		}
	}

	public void UpdateInstanceColor( int p_instanceIndex, Color32 p_color ) {
		int lVertexPerInstance = initVertices.Length;
		int lCurrentInstanceStartVertexing = p_instanceIndex * lVertexPerInstance;

		for ( int i = 0, l = lVertexPerInstance; i < l; ++i ) {
			int lCurrentVerticeIndex = lCurrentInstanceStartVertexing + i;
			colors[ lCurrentVerticeIndex ] = p_color;
		}
	}

	/* This api is pretty annoying but doesn't need diffuse, bump and tangent computation */
	public void addInstanceWithoutUpdatingMeshJustVerticiesAndDiffusePlusAutoTriangle( int p_instanceIndex, Vector3[] p_vertices, Vector2[] p_diffuse ) {
		// Positions and UVs are taken as given, not offset from the template; normals and colors
		// are left as they are.
		int lVertexPerInstance = initVertices.Length;
		// A mismatch is only logged; the loop still reads V entries, so p_vertices and p_diffuse
		// need at least that many.
		if ( lVertexPerInstance != p_vertices.Length ) {
			Debug.LogError( "addInstanceWithoutUpdatingMeshJustVerticiesAndDiffusePlusAutoTriangle: error in vertex count" );
		}
		int lCurrentInstanceStartVertexing = p_instanceIndex * lVertexPerInstance;

		//Vertices + Diffuse
		for ( int i = 0, l = lVertexPerInstance; i < l; ++i ) {
			int lCurrentVerticeIndex = lCurrentInstanceStartVertexing + i;

			vertices[ lCurrentVerticeIndex ] = p_vertices[ i ];
			diffuse[ lCurrentVerticeIndex ] = p_diffuse[ i ];
		}

		//Triangle
		int lIndiciesPerInstance = initTriangles.Length;
		int lCurrentInstanceStartIndicing = p_instanceIndex * lIndiciesPerInstance;
		for ( int j = 0, l = lIndiciesPerInstance; j < l; ++j ) {
			int lCurrentIndiceIndex = lCurrentInstanceStartIndicing + j;
			triangles[ lCurrentIndiceIndex ] = initTriangles[ j ] + lCurrentInstanceStartVertexing;
		}
	}

	/// <summary>
	/// Rewrites the instance's indices from the template, undoing
	/// degenerateInstanceWithoutUpdatingMesh; vertex data is untouched.
	/// </summary>
	public void restoreInstanceWithoutUpdatingMesh( int p_index ) {
		int lVertexPerInstance = initVertices.Length;
		int lCurrentStartVertex = p_index * lVertexPerInstance;

		int lIndiciesPerInstance = initTriangles.Length;
		int lCurrentStartIndex = p_index * lIndiciesPerInstance;
		for ( int i = 0, l = lIndiciesPerInstance; i < l; ++i ) {
			int lCurrentIndiceIndex = lCurrentStartIndex + i;
			triangles[ lCurrentIndiceIndex ] = initTriangles[ i ] + lCurrentStartVertex;
		}
	}

	/// <summary>
	/// Hides an instance without reallocating by setting all its indices to its first index, which
	/// turns each triangle into a zero-area point. Out-of-range indices are logged and change
	/// nothing.
	/// </summary>
	public void degenerateInstanceWithoutUpdatingMesh( int p_index ) {
		int lIndiciesPerInstance = initTriangles.Length;
		int lCurrentInstanceStartIndicing = p_index * lIndiciesPerInstance;

		if ( p_index < 0 || lCurrentInstanceStartIndicing >= triangles.Length ) {
			Debug.LogError( "Index out of range to degenerate board component: " + p_index );
		}
		else {
			int lIndexToUseToDegenerateTriangle = triangles[ lCurrentInstanceStartIndicing ];
			for ( int i = 0, l = lIndiciesPerInstance; i < l; ++i ) {
				int lCurrentIndiceIndex = lCurrentInstanceStartIndicing + i;
				triangles[ lCurrentIndiceIndex ] = lIndexToUseToDegenerateTriangle;
			}
		}
	}

	/// <summary>
	/// True when all of the instance's indices are equal, which also holds for instances zeroed by
	/// resetState; an out-of-range index is logged and also reports true.
	/// </summary>
	public bool IsInstanceDegenerated( int p_index ) {
		bool lReturnedValue = true;
		int lIndiciesPerInstance = initTriangles.Length;
		int lCurrentInstanceStartIndicing = p_index * lIndiciesPerInstance;

		if ( p_index < 0 || lCurrentInstanceStartIndicing >= triangles.Length ) {
			Debug.LogError( "Index out of range to degenerate board component: " + p_index );
		}
		else {
			int lIndexToUseToDegenerateTriangle = triangles[ lCurrentInstanceStartIndicing ];
			for ( int i = 0, l = lIndiciesPerInstance; i < l; ++i ) {
				int lCurrentIndiceIndex = lCurrentInstanceStartIndicing + i;
				if ( triangles[ lCurrentIndiceIndex ] != lIndexToUseToDegenerateTriangle ) {
					lReturnedValue = false;
					break;
				}
			}
		}

		return lReturnedValue;
	}

	/// <summary>
	/// Must be called before the other methods. It creates the GameObject with a renderer and a
	/// filter under p_parentObject, copying that object's layer and tag, and keeps the template
	/// arrays and delegates by reference, so later changes to those arrays affect instances added
	/// afterwards.
	/// </summary>
	public void createGameObject(
		string p_name, Material p_material,
		GameObject p_parentObject, int p_countOfObjects, int p_countOfTrianglesInAnObject, int p_countOfVerticesInAnObject, bool p_isBumpEnabled,
		Vector3[] p_initVertices, Vector3[] p_initNormals, Color32[] p_initColors,
		Vector2[] p_initDiffuse, Vector4[] p_initTangents, Vector2[] p_initBump, int[] p_initTriangles,
		delegateOnEvent p_delegateAdviceOnUpdate,
		delegateOnEvent p_delegateAdviceOffUpdate,
		delegateOnEvent p_delegateAssociatedOnUpdate,
		delegateOnEvent p_delegateAssociatedOffUpdate,
		delegateOnEvent p_delegateFullySelectedOnUpdate,
		delegateOnEvent p_delegateFullySelectedOffUpdate,
		delegateOnEvent p_delegatePartiallySelectedOnUpdate,
		delegateOnEvent p_delegatePartiallySelectedOffUpdate,
		delegateOnEvent p_delegateUndoOnUpdate,
		delegateOnEvent p_delegateUndoOffUpdate,
		delegateOnEvent p_delegateComboOnUpdate,
		delegateOnEvent p_delegateComboOffUpdate
		) {
		mesh = new Mesh();

		material = p_material;
		gameObject = new GameObject( p_name, typeof( MeshRenderer ), typeof( MeshFilter ) );
		gameObject.transform.parent = p_parentObject.transform;
		gameObject.GetComponent<MeshFilter>().mesh = mesh;
		gameObject.renderer.material = material;
		gameObject.layer = p_parentObject.layer;
		gameObject.tag = p_parentObject.tag;

		delegateAdviceOnUpdate = p_delegateAdviceOnUpdate;
		delegateAdviceOffUpdate = p_delegateAdviceOffUpdate;
		delegateAssociatedOnUpdate = p_delegateAssociatedOnUpdate;
		delegateAssociatedOffUpdate = p_delegateAssociatedOffUpdate;
		delegateFullySelectedOnUpdate = p_delegateFullySelectedOnUpdate;
		delegateFullySelectedOffUpdate = p_delegateFullySelectedOffUpdate;
		delegatePartiallySelectedOnUpdate = p_delegatePartiallySelectedOnUpdate;
		delegatePartiallySelectedOffUpdate = p_delegatePartiallySelectedOffUpdate;
		delegateUndoOnUpdate = p_delegateUndoOnUpdate;
		delegateUndoOffUpdate = p_delegateUndoOffUpdate;
		delegateComboOnUpdate = p_delegateComboOnUpdate;
		delegateComboOffUpdate = p_delegateComboOffUpdate;

		initVertices = p_initVertices;
		initNormals = p_initNormals;
		initColors = p_initColors;
		initDiffuse = p_initDiffuse;

		initTangents = p_initTangents;
		initBump = p_initBump;

		initTriangles = p_initTriangles;

		//Debug
		if ( p_countOfTrianglesInAnObject != p_initTriangles.Length / 3 ) {
			Debug.LogError( "MahjongRenderingComponent.createGameObject: Given triangle count doesn't correspond to the triangle array length" );
		}
		if ( p_countOfVerticesInAnObject != p_initVertices.Length ) {
			Debug.LogError( "MahjongRenderingComponent.createGameObject: Count of verticies doesn't correspond to the length of the vertex array" );
		}

		allocateMemory( p_countOfObjects, p_countOfTrianglesInAnObject, p_countOfVerticesInAnObject, p_isBumpEnabled );

		// Resetting after allocation leaves every instance collapsed until it is added.
		resetState();
	}

	/// <summary>
	/// For example, 100 objects of 24 vertices and 12 triangles give 2400 vertices and 3600
	/// indices. With bump disabled, tangents and bump stay null and the instance methods skip them.
	/// </summary>
	private void allocateMemory( int p_countOfObjects, int p_countOfTrianglesInAnObject, int p_countOfVerticesInAnObject, bool p_isBumpEnabled ) {
		//DEBUG
		if ( vertices != null
		     || normals != null
		     || diffuse != null
		     || tangents != null
		     || bump != null ) {
			Debug.LogError( "MahjongRenderingComponent.allocateMemory: BoardRenderingComponent is going to fragment memory because it is going to reallocate existing memory" );
		}

		int lCountOfVertices = p_countOfVerticesInAnObject * p_countOfObjects;

		vertices = new Vector3[ lCountOfVertices ];
		normals = new Vector3[ lCountOfVertices ];
		colors = new Color32[ lCountOfVertices ];
		diffuse = new Vector2[ lCountOfVertices ];

		if ( p_isBumpEnabled ) {
			tangents = new Vector4[ lCountOfVertices ];
			bump = new Vector2[ lCountOfVertices ];
		}

		triangles = new int[ p_countOfTrianglesInAnObject * 3 * p_countOfObjects ];
	}
}
