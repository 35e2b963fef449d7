using UnityEngine;

/// <summary>
/// Allows the user to select a different language at run-time.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Awake () 
	{
		mList = GetComponent<UIPopupList>();
		// Filled in Awake so the list holds languages before Start.
		Refresh();
	}

	void Start ()
	{
		EventDelegate.Add(mList.onChange, delegate()
		{
			// UIPopupList.current is the list raising the change.
			Localization.language = UIPopupList.current.value;
		});
	}

	/// <summary>
	/// Rebuild the popup list of languages.
	/// </summary>

	public void Refresh ()
	{
		// Does nothing when no languages are known. Clearing first keeps repeated calls from
		// duplicating entries.
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);

			// Selects the active language in the rebuilt list.
			mList.value = Localization.language;
		}
	}
}
