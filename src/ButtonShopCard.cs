/*
 * Fills a shop card with its product's localized title, description and price, looked up by
 * itemID. It shows or hides a discount badge. On press it broadcasts the item ID as
 * "event_buyItem".
 */
using UnityEngine;

public class ButtonShopCard : MonoBehaviour
{
    [SerializeField]
    private bool isDiscounted = false;
    [SerializeField]
    private GameObject obj_discount;
    [SerializeField]
    private tk2dTextMesh Tmesh_leib;

    [SerializeField]
    private tk2dTextMesh Tmesh_description;
    [SerializeField]
    private tk2dTextMesh Tmesh_price;
    [SerializeField]
    string itemID;
    PurchasableItem _product;

    public void INI()
    {
        // When no product matches, the text meshes keep their previous content, but the discount
        // badge is still updated.
        _product = Unibiller.GetPurchasableItemById(itemID);



        if (_product != null)
        {
            Tmesh_leib.text = _product.localizedTitle;
            // Sets maxChars to the text length before Commit, so the whole string fits in the
            // mesh.
            Tmesh_leib.maxChars = Tmesh_leib.text.Length;
            Tmesh_leib.Commit();

            Tmesh_description.text = _product.localizedDescription;
            Tmesh_description.maxChars = Tmesh_description.text.Length;
            Tmesh_description.Commit();
            if (_product.localizedPriceString != null)
            {
                Tmesh_price.text = _product.localizedPriceString;
                Tmesh_price.maxChars = Tmesh_price.text.Length;
                Tmesh_price.Commit();
            }
        }

        if (isDiscounted)
        {
            obj_discount.SetActive(true);
        }
        else
        {
            obj_discount.SetActive(false);
        }
    }
    public void PressCard()
    {
        Messenger.Broadcast<string>("event_buyItem", itemID);
    }
}
