/*
 * UI row that shows one product's description, price and SKU in its three Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class IapItem : MonoBehaviour {

	public Text decription;
	public Text price;
	public Text skuName;
	
	public void SetItemInfo(string ides,string iPrice,string iSku)
	{
		decription.text = ides;
		price.text = iPrice;
		skuName.text = iSku;
	}
}
