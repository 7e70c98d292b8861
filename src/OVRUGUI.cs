/*
 * Declares an empty class in the global namespace; it has no members and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class OVRUGUI {
}
