using UnityEngine;

/// <summary>
/// Fired together with FireCount copies of itself, each turned a little off its line.
/// </summary>
public class SuperPositionCat : BaseCat {
	public int FireCount = 2;

	public override string m_CatName {
		get {
			return TranslationManager.instance.Translate("cat-type-superposition");
		}
	}

	public override string m_CatDescription {
		get {
			return TranslationManager.instance.Translate("cat-description-superposition");
		}
	}
}
