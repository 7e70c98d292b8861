/*
 * Empty MonoBehaviour component with no fields or callbacks of its own.
 */
using UnityEngine;

public class EditorController : MonoBehaviour {
}
