/*
 * Bundles the settings of one end cap: its type, material, texture, two ratios and an offset, each
 * stored unchanged by the constructor.
 */
namespace Vectrosity {
	public class CapInfo {
		public EndCap capType;
		public UnityEngine.Material material;
		public UnityEngine.Texture2D texture;
		public float ratio1, ratio2, offset;
		
		public CapInfo (EndCap capType, UnityEngine.Material material, UnityEngine.Texture2D texture, float ratio1, float ratio2, float offset) {
			this.capType = capType;
			this.material = material;
			this.texture = texture;
			this.ratio1 = ratio1;
			this.ratio2 = ratio2;
			this.offset = offset;
		}
	}
}
