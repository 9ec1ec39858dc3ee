/*
 * One row in the loadout list. Set stores the loadout data and a callback, shows the name and
 * parents the row; pressing the row passes the row itself back through the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LoadoutGUIOption : MonoBehaviour, IPointerDownHandler
{
    public Text loadoutNameText;
    public Image loadoutBackdropImage;

    System.Action<LoadoutGUIOption> pointerDownCallback;
    PlayerData.LoadoutData _loadoutData;

    public PlayerData.LoadoutData loadoutData
    {
        get
        {
            return _loadoutData;
        }
    }

    /// <summary>
    /// The ID is the row's current sibling position, so it shifts when earlier rows are removed;
    /// row 0 is the default loadout.
    /// </summary>
    public int loadoutID
    {
        get
        {
            return transform.GetSiblingIndex();
        }
    }

    public void Set(PlayerData.LoadoutData loadoutD, Transform holder, System.Action<LoadoutGUIOption> pDownCallback)
    {
        _loadoutData = loadoutD;
        pointerDownCallback = pDownCallback;
        loadoutNameText.text = loadoutData.name;
        transform.SetParent(holder);
        transform.localScale = Vector3.one;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (pointerDownCallback != null)
        {
            pointerDownCallback(this);
        }
    }
}
