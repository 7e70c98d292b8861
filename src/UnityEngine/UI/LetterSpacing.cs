/*
 * Mesh effect that widens the gap between characters of a sibling Text. It shifts each glyph quad
 * right in proportion to the character's index on its line. Spacing is a percentage of font size.
 * Centered and right-aligned lines are shifted back by half or all of the added width, so they
 * keep their alignment.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Letter Spacing", 14)]
	public class LetterSpacing : BaseMeshEffect
	{
		[SerializeField]
		private float m_spacing = 0f;
		
		protected LetterSpacing()
		{}
		
		public float spacing
		{
			get { return this.m_spacing; }
			set 
			{ 
				// Equal values return early to avoid a needless rebuild. SetVerticesDirty makes
				// ModifyMesh run again with the new spacing.
				if (this.m_spacing == value)
					return;
				this.m_spacing = value;
				
				if (this.graphic != null)
					this.graphic.SetVerticesDirty();
			}
		}

		public override void ModifyMesh(VertexHelper vertexHelper)
		{
			if (!this.IsActive())
				return;

			// The triangle stream holds six vertices per character quad, which is the layout
			// ModifyVerts indexes into.
			List<UIVertex> verts = new List<UIVertex>();
			vertexHelper.GetUIVertexStream(verts);

			this.ModifyVerts(verts);
			
			vertexHelper.AddUIVertexTriangleStream(verts);
		}
		
		private void ModifyVerts(List<UIVertex> verts)
		{
			if (!IsActive())
				return;

			Text t = GetComponent<Text>();

			if(t == null)
			{
				Debug.LogWarning("LetterSpacing: Missing Text component");
				return;	
			}

			string[] lines = t.text.Split('\n');

			Vector3 letterOffset;
			// Example: a spacing of 10 at font size 20 gives 2 units per character.
			float letterSpacing = (spacing / 100) * t.fontSize;
			float alignmentFactor = 0;
			int glyphIdx = 0;

			switch(t.alignment)
			{
			case TextAnchor.LowerLeft: case TextAnchor.MiddleLeft: case TextAnchor.UpperLeft:
				alignmentFactor = 0f;
				break;
			case TextAnchor.LowerCenter: case TextAnchor.MiddleCenter: case TextAnchor.UpperCenter:
				alignmentFactor = 0.5f;
				break;
			case TextAnchor.LowerRight: case TextAnchor.MiddleRight: case TextAnchor.UpperRight:
			    alignmentFactor = 1f;
			    break; 
				default:
					alignmentFactor = 0;
				break;
			}

			for(int lineIdx=0; lineIdx<lines.Length; lineIdx++)
			{
				string line_s = lines[lineIdx];

				// Add extra space on alignmentFactor
				float alignmentOffset = (line_s.Length-1) * letterSpacing * alignmentFactor;

				for(int charIdx=0; charIdx<line_s.Length; charIdx++)
				{
					int vIdx_0 = glyphIdx*6 + 0; // verts[0] is the bottom left of the glyph
					int vIdx_1 = glyphIdx*6 + 1;
					int vIdx_2 = glyphIdx*6 + 2;
					int vIdx_3 = glyphIdx*6 + 3;
					int vIdx_4 = glyphIdx*6 + 4;
					int vIdx_5 = glyphIdx*6 + 5; // verts[5] is the top right of the glyph

					// Returns when the stream has fewer quads than characters, instead of indexing
					// past its end.
					if(vIdx_5 > verts.Count-1)
						return;

					// Get the vertices of the character
					UIVertex vert_0 = verts[vIdx_0];
					UIVertex vert_1 = verts[vIdx_1];
					UIVertex vert_2 = verts[vIdx_2];
					UIVertex vert_3 = verts[vIdx_3];
					UIVertex vert_4 = verts[vIdx_4];
					UIVertex vert_5 = verts[vIdx_5];

					letterOffset = Vector3.right * (letterSpacing * charIdx - alignmentOffset);
					letterOffset.y = 0f;
					letterOffset.z = 0f;

					// Add some extra space
					vert_0.position += letterOffset;
					vert_1.position += letterOffset;
					vert_2.position += letterOffset;
					vert_3.position += letterOffset;
					vert_4.position += letterOffset;
					vert_5.position += letterOffset;

					verts[vIdx_0] = vert_0;
					verts[vIdx_1] = vert_1;
					verts[vIdx_2] = vert_2;
					verts[vIdx_3] = vert_3;
					verts[vIdx_4] = vert_4;
					verts[vIdx_5] = vert_5;

					glyphIdx += 1;
				}

				// Skips the quad slot of the newline that Split removed.
				glyphIdx += 1;
			}
		}
	}
}
