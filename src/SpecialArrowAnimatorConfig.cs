using UnityEngine;

public class SpecialArrowAnimatorConfig : MonoBehaviour
{

    public GameObject bow;


    // Update is called once per frame
    void Update()
    {
        // Follows the bow's rotation while the bow is visible, and otherwise resets to no
        // rotation.
        if (bow.activeSelf)
            transform.rotation = bow.transform.rotation;
        else
            transform.rotation = Quaternion.identity;
    }
}
