/*
 * Component that only writes a log line when it starts.
 */
using Purchasing = UnityEngine.Purchasing;
using UnityEngine;
using OHM.UnityToolkit.Inventory;

public class IAPTest2 : MonoBehaviour
{
    void Start() {        
        Debug.Log("IAPTest2");        
    }

    void Update()
    {
        
    }
}
