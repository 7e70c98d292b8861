/*
 * Links a VectorLine to this object's transform through VectorManager: Setup registers and draws
 * it once, and destroying the object unregisters it and destroys the line.
 */
using UnityEngine;
using Vectrosity;

[AddComponentMenu ("Vectrosity/VisibilityControlAlways")]
public class VisibilityControlAlways : MonoBehaviour {
	private RefInt m_objectNumber;
	private VectorLine m_vectorLine;
	private bool m_destroyed;
	
	public RefInt objectNumber {
		get { return m_objectNumber; }
	}
	
	/// <summary>
	/// Setup must run before the object is destroyed, because OnDestroy reads the number it fills.
	/// </summary>
	public void Setup (VectorLine line) {
		VectorManager.VisibilitySetup(transform, line, out m_objectNumber);
		VectorManager.DrawArrayLine2(m_objectNumber.i);
		m_vectorLine = line;
	}
	
	void OnDestroy () {
		// The flag makes the teardown run only once.
		if (m_destroyed)
			return;
		m_destroyed = true;
		VectorManager.VisibilityRemove(m_objectNumber.i);
		VectorLine.Destroy(ref m_vectorLine);
	}
}
