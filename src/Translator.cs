using SmartLocalization;
using System;
using UnityEngine;

/// <summary>
/// Translator.
/// </summary>
public class Translator : MonoBehaviour
{
	void Awake()
	{
		// Ensure that there is a Localized Text Manager
		LanguageManager.Instance.OnChangeLanguage = new ChangeLanguageEventHandler(OnChangeLanguage);
	}

	/// <summary>
	/// Called when [change language].
	/// </summary>
	/// <param name="thisLanguageManager">This language manager.</param>
	private void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
	}

	/// <summary>
	/// Gets the supersetCode.
	/// 
	/// It return the supperset code of a locale
	/// </summary>
	/// <returns> A language code </returns>
	/// <param name="langCode">The input language</param>
	static string getSupersetCode(string langCode)
	{
		// This splits at the first hyphen, so "zh-cn" gives "zh". Underscore codes are returned
		// unchanged.
		int i = langCode.IndexOf("-");

		if (i != -1)
		{
			// Return locale's supperset language code
			return langCode.Substring(0, i);
		}

		return langCode;
	}

	/// <summary>
	/// Gets the country code.
	/// </summary>
	/// <returns>The country code.</returns>
	public static string getCountryCode() {
		var re = "";
		return re != null ? re : "";
	}

	/// <summary>
	/// Switchs the language.兼容 eg. SwitchLanguage(jp) or SwitchLanguage(zh-CN) etc.
	/// SmartLocalization Doesnt support inheritance by default.
	/// So for example zh-CN not supported can also used for setting zh instead. May be compatible in future version so set code here.
	/// </summary>
	/// <param name="useLangCode">Lang code.</param>
	public static void SwitchLanguage(string useLangCode)
	{
//		zh-CN:  Simplified Chinese (Ni Hao).
//		zh-TW:  Traditional Chinese (Ni Hao).
//		ko-KR:  Korean (Anyonghaseyo).
//		fr-FR:  French (Bonjour).
//		es-ES:  Spanish (Hola).
//		it-IT:  Italian (Ciao).
//		ja-JP:  Japanese (Konichiwa).
//		en-US:  English (Hello).
//		de-DE:  German (Hallo).
//		pt-PT:  Portuguese (Ola).
//		ru-RU:  Russian (Privet).
//		id-ID:  Indonesian (Halo).
//		pl-PL:  Polish (Cze??).
//		nl-NL:  Dutch (Hallo).
//		th-TH:  Thai

		LanguageManager lm = LanguageManager.Instance;
		// "sys" is matched in any case; the code itself keeps its case, since supported codes such as
		// "zh-TW" are mixed case. A null input throws here.
		//some specified handles
		if (useLangCode.ToLower() == "sys") {
			SmartCultureInfo systemLanguage = lm.GetSupportedSystemLanguage();
			if (systemLanguage != null)
			{
				useLangCode = systemLanguage.languageCode;
			}
			else
			{
				useLangCode = "en";
			}
		}
		// The requested code is stored before fallback, so it may differ from the language
		// actually applied.
		Settings.currentLangCode =  useLangCode;
		var supersetCode = getSupersetCode(useLangCode);
		// zh_cn = zh-CN
		if (supersetCode == "zh") {
			// A bare "zh" is mapped to "zh-CN".
			supersetCode = "zh-CN";
		}
		// The lookup order is the exact code, then the superset, then "en".
		if (lm.IsLanguageSupported(useLangCode))
		{
			lm.ChangeLanguage(useLangCode); 
		}
		else if (lm.IsLanguageSupported(supersetCode))
		{
			lm.ChangeLanguage(supersetCode); 
		}
		else {//supperset unsupportted
			lm.ChangeLanguage("en");
		}
	}
	
	/// <summary>
	/// Gets the String of specified id.
	/// </summary>
	/// <returns>The translated text.</returns>
	/// <param name="stringID">String identifier.</param>
	public static string Get(string stringID)
	{
		return LanguageManager.Instance.GetTextValue(stringID);
	}
}
