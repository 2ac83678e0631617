/*
 * Holds a product ID and a tint for a purchase button. Setting color pushes it to every widget in
 * colorChanges at once, while reading it returns the stored value.
 */
using UnityEngine;

public class ProductButton : MonoBehaviour {
	public UIWidget[] colorChanges;
	public UILabel countLabel;
	public UILabel priceLabel;
	
	public GameObject iconPlacement;
	
	string _productID; //The product ID of the button
	public string productID {
		get {
			return _productID;
		}
		set {
			_productID = value;
			print("product btn init");
		}
	}
	
	Color _color = Color.white;
	public Color color {
		get {
			return _color;
		}
		set {
			_color = value;
			
			foreach (UIWidget widget in colorChanges) {
				widget.color = _color;
			}
		}
	}
}
