// Stand-in for NGUI's UICamera: only the last hit of a touch or drag, which the host sets.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;
}
