/*
 * Tooltip for an item: it is hidden from Awake, then UpdateDescription fills it with the item's
 * name and description and shows it, or hides it when given null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDescriptionController : MonoBehaviour
{
    
    public static ItemDescriptionController instance;

    public Text itemName;
    public Text itemDescription;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public void UpdateDescription(BaseItem item)
    {
        if (item == null)
        {
            gameObject.SetActive(false);
            
            return;
        }
        
        itemName.text = item.itemName;
        itemDescription.text = item.itemDescription;
        
        gameObject.SetActive(true);
    }
}
