/*
 * Cycles LocalizationManager's current language through GetAllLanguages(true) every three seconds,
 * starting three seconds after Start.
 */
using UnityEngine;

namespace I2.Loc
{
	public class ToggleLanguage : MonoBehaviour
	{
        // Start is called before the first frame update
        void Start()
        {
            Invoke("test", 3);
        }

        void test()
        {
			var all_langs = LocalizationManager.GetAllLanguages(true);
			int i = all_langs.IndexOf(LocalizationManager.CurrentLanguage);
			// An unlisted current language restarts at index 0, and the last one wraps to the
			// first.
			if (i < 0) i = 0;
			else i = (i + 1) % all_langs.Count;
			LocalizationManager.CurrentLanguage = all_langs[i];

            Invoke("test", 3);
		}
	}
}
