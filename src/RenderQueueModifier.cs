/*
 * Keeps a renderer's draw order in front of or behind the target widget's draw order.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour {

	public enum renderType { front, back }

	public GameObject target;
	public renderType type = renderType.front;
}
