/*
 * Fills one day's slot in a daily reward list: the localized day title and coin amount. Today's
 * slot switches to the today title, box and two effect objects, and tomorrow's slot shows a
 * separate marker. Close turns the effects off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDailyItem : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI gold;

    public Image boxToday;
    public Image boxNormal;
    public Image tomorrowMark;

    public GameObject effect1;
    public GameObject effect2;


    void Start()
    {

    }

    public void Close()
    {
        effect1.SetActive(false);
        effect2.SetActive(false);
    }

    public void SetItem(int day, int coin, bool today, bool tomorrow)
    {
        // The DAILY_05 text is a format string that gets the day number as its {0}.
        title.text = string.Format(Lean.Localization.LeanLocalization.GetTranslation("DAILY_05").Text, day);
        gold.text = coin.ToString();

        if(today)
        {
            // Replaces the day title set above with the today text.
            title.text = Lean.Localization.LeanLocalization.GetTranslation("DAILY_06").Text;
            boxToday.enabled = true;
            boxNormal.enabled = false;
            effect1.SetActive(true);
            effect2.SetActive(true);
        }
        else
        {
            boxToday.enabled = false;
            boxNormal.enabled = true;
            effect1.SetActive(false);
            effect2.SetActive(false);
        }

        if(tomorrow)
        {
            tomorrowMark.enabled = true;
        }
        else
        {
            tomorrowMark.enabled = false;
        }
    }
}
