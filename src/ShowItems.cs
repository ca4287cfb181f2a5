/*
 * Activates every inactive direct child of this object; grandchildren and already active children
 * are left as they are.
 */
using UnityEngine;

public class ShowItems : MonoBehaviour
{
    void Start ()
    {
		
	}
	
    public void Show()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            if(!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
            }
        }
    }
}
