/*
 * Refreshes one buff upgrade panel: time for type 0, count for any other type. The lock flag
 * applies to both panels: it shows the mask and puts the first upgrade button of each on the
 * Default layer, or back on VRButton when unlocked. The chosen panel gets its current and next
 * values, an energy bar scaled by curStage and its cost. At max level that panel swaps to its
 * second button and hides the arrow and next value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BuffUpdateInfo : MonoBehaviour
{
    public GameObject lockMask;

    public Image arrowTime;
    public Image arrowNum;

    public Image timeEnergy;
    public Image numEnergy;
    
    public Text timeCost;
    public Text numCost;

    public Text[] timeTexs = new Text[2];
    public Text[] numTexs = new Text[2];

    public Image[] timeUpBtn = new Image[2];
    public Image[] numUpBtn = new Image[2];

    public void SetBuffInfo(float curVal, float nextVal, float curStage, int cost, int type, bool isMax, bool islock)
    {
        if(islock)
        {
            lockMask.SetActive(true);
            // Only the first button of each pair changes layer; the second buttons keep whatever
            // layer they had.
            timeUpBtn[0].gameObject.layer = LayerMask.NameToLayer("Default");
            numUpBtn[0].gameObject.layer = LayerMask.NameToLayer("Default");
        }
        else
        {
            timeUpBtn[0].gameObject.layer = LayerMask.NameToLayer("VRButton");
            numUpBtn[0].gameObject.layer = LayerMask.NameToLayer("VRButton");
            lockMask.SetActive(false);
        }
        if (type == 0)
        {
            // Time values get a trailing apostrophe, so 5 shows as 5'.
            timeTexs[0].text = curVal.ToString() + "'";
            timeTexs[1].text = nextVal.ToString() + "'";
            // curStage is used directly as the x scale, so 0.5 halves the bar's width and 1 leaves
            // it full.
            timeEnergy.rectTransform.localScale = new Vector3(curStage, 1, 1);
            if (isMax)
            {
                timeUpBtn[0].gameObject.SetActive(false);
                timeUpBtn[1].gameObject.SetActive(true);
                // At max, the arrow and the next value are made fully transparent rather than
                // deactivated, so the layout keeps their space.
                arrowTime.color = new Color(1, 1, 1, 0);
                timeTexs[1].color = new Color(1, 1, 1, 0);
            }
            else
            {
                timeUpBtn[0].gameObject.SetActive(true);
                timeUpBtn[1].gameObject.SetActive(false);
                arrowTime.color = new Color(1, 1, 1, 1);
                timeTexs[1].color = new Color(1, 1, 1, 1);
            }
            timeCost.text = "x" + cost.ToString();
        }
        else
        {
            numTexs[0].text = curVal.ToString();
            numTexs[1].text = nextVal.ToString();
            numEnergy.rectTransform.localScale = new Vector3(curStage, 1, 1);
            if (isMax)
            {
                numUpBtn[0].gameObject.SetActive(false);
                numUpBtn[1].gameObject.SetActive(true);
                arrowNum.color = new Color(1, 1, 1, 0);
                numTexs[1].color = new Color(1, 1, 1, 0);
            }
            else
            {
                numUpBtn[0].gameObject.SetActive(true);
                numUpBtn[1].gameObject.SetActive(false);
                arrowNum.color = new Color(1, 1, 1, 1);
                numTexs[1].color = new Color(1, 1, 1, 1);
            }
            // The cost shows as "x" plus the number, e.g. cost 3 shows "x3".
            numCost.text = "x" + cost.ToString();
        }
        
    }

}
