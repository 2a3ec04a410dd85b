/*
 * Renders the assigned camera's view into the assigned cubemap once, when the object wakes.
 */
using UnityEngine;

public class MakeCubemap : MonoBehaviour
{
	public Camera SelfCamera;

	public Cubemap InCubemap;

	void Awake ()
	{
		SelfCamera.RenderToCubemap(InCubemap);
	}
}
