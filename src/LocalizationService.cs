/*
 * Thin wrappers that pass lookups to the SqlText service: a text by key with an optional
 * GameObject reference, and the selected language code.
 */
using UnityEngine;
using ObriTro;

/// <summary>
/// Localization service. Integrate SqlText service to make it easy to use.
/// </summary>
public class LocalizationService : CSingleton {

	public string GetLocalizedText(string enumKey, GameObject gameObjRef = null){
		return Service.Get<SqlText>().LoadSqlText(enumKey, gameObjRef);
	}

	public string GetCurrentLanguageCode(){
		return Service.Get<SqlText>().GetSelectedLanguageCode;
	}
}
