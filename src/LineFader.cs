/*
 * Lowers the line's alpha by three per second each frame and destroys its own object after 0.3
 * seconds.
 */
using UnityEngine;
using Vectrosity;

public class LineFader : MonoBehaviour {

	public VectorLine Line;
    public Color LineColor = Color.white;

    private void Start()
    {
        Destroy(this.gameObject, 0.3f);
    }

    void Update()
    {
        if (Line != null)
        {
            LineColor.a -= Time.deltaTime*3;
            Line.SetColor(LineColor);
        }
    }
}
