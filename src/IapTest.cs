/*
 * Test screen for Oculus Platform in-app purchases. It initializes the platform on start, can
 * check entitlement, and fetches products by SKU. Each returned product spawns an IapItem prefab
 * under itemPanel and is tracked in iapItems. Deactivating the panel through ActiveItemPanel
 * destroys every tracked row and empties the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Oculus.Platform;
using Oculus.Platform.Models;

public class IapTest : MonoBehaviour {

	public Text iapStatu;
	public Transform itemPanel;
	
	List<IapItem> iapItems = new List<IapItem>();
	
	void Start () {
		iapStatu.text = "This is EDITOR platform";
		Core.Initialize("YOUR_APP_ID");
	}
	
	
	
	public void CheckEntitlement(){
		Entitlements.IsUserEntitledToApplication().OnComplete(IsUserEntitledToApplicationCallback);
	}
	
	private void IsUserEntitledToApplicationCallback(Message msg){
		// Only the error flag is checked: a request without error counts as owning the item.
		if (!msg.IsError) {
			iapStatu.text = "You have got the item!";
		} else {
			iapStatu.text = "You have't got the item!";
		}
	}
	
	
	
	public void RetrieveProducts() {
    	var skus = new[] { "Resetpoint" };
    	IAP.GetProductsBySKU(skus).OnComplete(this.GetProductsBySKUCallback);
  	}
	
	private void GetProductsBySKUCallback(Message msg){
		if (!msg.IsError) {
  			ProductList productList = msg.GetProductList();
			
			IapItem tempItem = new IapItem();
			int i = 0;
			foreach(Product p in productList){
			    var iapItem = Instantiate(Resources.Load("Iap/IapItem")) as GameObject;
				iapItem.transform.parent = this.itemPanel;
				// Rows stack upward 30 units apart, so the third product (i = 2) sits at y = 60.
				iapItem.transform.localPosition = Vector3.zero + new Vector3(0,30 * i,0);
                tempItem = iapItem.GetComponent<IapItem>();
				
				iapItems.Add(tempItem);
				tempItem.SetItemInfo(p.Description,p.FormattedPrice,p.Sku);
				i++;
			}
			ActiveItemPanel(true);
		} else {
			// On failure no rows are created and the panel is left as it was.
			Error error = msg.GetError();
  			iapStatu.text = "GetProductsBySKUCallback Error code: " + error.Code + 
						" http: " + error.HttpCode + 
						" msg: " + error.Message;
		}
	}

	private void ClearProductList(){
		IapItem tempItem = new IapItem();
		// Takes rows from the front and destroys each one at once until none remain, so the list
		// and the scene stay in step.
		while(iapItems.Count > 0){
			tempItem = iapItems[0];
			iapItems.RemoveAt(0);
			DestroyImmediate(tempItem.gameObject);
		}
		iapItems.Clear();
	}
	
	public void ActiveItemPanel(bool isActive){
		itemPanel.gameObject.SetActive(isActive);
		if(!isActive){
			ClearProductList();
		}
	}
}
