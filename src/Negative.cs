/*
 * Renders every camera frame through a material made from the assigned shader, in edit mode as
 * well as play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Negative : MonoBehaviour {

	private Material material;
	[SerializeField]
	private Shader shader = null;

	// Use this for initialization
	void Awake () {
		material = new Material (shader);
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
	}
}
