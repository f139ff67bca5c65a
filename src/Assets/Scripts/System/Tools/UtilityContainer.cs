/*
 * Holds one instance each of six helper objects and exposes them through read-only properties.
 * Each instance is created when the container is constructed and is never replaced, so repeated
 * reads of a property on one container return the same object.
 */
namespace Assets.Scripts.System.Tools {
	public class UtilityContainer {
		public Assets.Scripts.UI.Tools.BaseTransformAnimation TransformAnimation {
			get {
				return m_baseTransformAnimation;
			}
		}

		public ExtensionVectorMath VectorMath {
			get {
				return m_extensionVectorMath;
			}
		}

		public GeometricAnalysis GeometricAnalysis {
			get {
				return m_geometricAnalysis;
			}
		}

		public ExtensionListOperation ListOperation {
			get {
				return m_listOperation;
			}
		}

		public SpriteByNameComparer SpriteByNameComparer {
			get {
				return spriteByName;
			}
		}

		public EventOfferSpriteGetter SpriteGetter {
			get {
				return m_spriteGetter;
			}
		}

		/// <summary>
		/// Field initializers run during construction, before any getter can be called, so no
		/// property here returns null.
		/// </summary>
		private Assets.Scripts.UI.Tools.BaseTransformAnimation m_baseTransformAnimation = new Assets.Scripts.UI.Tools.BaseTransformAnimation();
		private ExtensionVectorMath m_extensionVectorMath = new ExtensionVectorMath();
		private GeometricAnalysis m_geometricAnalysis = new GeometricAnalysis();
		private SpriteByNameComparer spriteByName = new SpriteByNameComparer();
		private ExtensionListOperation m_listOperation = new ExtensionListOperation();
		private EventOfferSpriteGetter m_spriteGetter = new EventOfferSpriteGetter();
	}
}
