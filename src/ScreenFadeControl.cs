using UnityEngine;

/// <summary>
/// When OnCustomPostRender() is called it will draw a material
/// with the desired screen fade color and alpha passed in.
/// </summary>
public class ScreenFadeControl : MonoBehaviour
{
	public Material fadeMaterial = null;

	void OnCustomPostRender()
	{
		this.fadeMaterial.SetPass(0);
		
		GL.PushMatrix();
		// Maps the view to 0..1 in x and y, so this quad covers the whole screen.
		GL.LoadOrtho();		
		// Fade colour and alpha come from the material's colour.
		GL.Color(this.fadeMaterial.color);
		GL.Begin(GL.QUADS);
		
		// Just draw a quad that is immediately in front of us.
		GL.Vertex3(0.0f, 0.0f, -12.0f);
        GL.Vertex3(0.0f, 1.0f, -12.0f);
        GL.Vertex3(1.0f, 1.0f, -12.0f);
        GL.Vertex3(1.0f, 0.0f, -12.0f);
		
		GL.End();
		GL.PopMatrix();
	}
}
