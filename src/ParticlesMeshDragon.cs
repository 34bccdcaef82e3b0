using UnityEngine;

public class ParticlesMeshDragon : MonoBehaviour {
	Vector3[] vertices;
	
	// Use this for initialization
	private void Start () {
		initializeDragonVertices();
		
		// Reading MeshFilter.mesh gives this object its own mesh instance, so the shared asset is
		// left unchanged.
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		// The vertices array is never filled here, so it stays null unless
		// initializeDragonVertices assigns it.
		mesh.vertices = vertices;
	}
	
	// Update is called once per frame
	private void Update () {
	}
	
	void initializeDragonVertices() {
	}
}
