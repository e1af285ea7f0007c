/*
 * Logs at start whether two named types exist in any loaded assembly.
 */
using System;
using Purchasing = UnityEngine.Purchasing;
using UnityEngine;
using OHM.UnityToolkit.Inventory;

public class IAPTest : MonoBehaviour
{
    void Start() {        
        Debug.Log("IAPTest");
        FindType("IAPButtonTORVEVIK");
        FindType("IAPButton");
    }

    /// <summary>
    /// Compares only the simple type name, so the first match found across all assemblies wins
    /// whatever its namespace; returns null when nothing matches.
    /// </summary>
    public static Type FindType(string name) {        
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
            foreach (var type in assembly.GetTypes()) {
                if (type.Name == name) {
                    Debug.Log("Type "+name+" found in assembly"+assembly.FullName);
                    return type;
                }
            }
        }
        Debug.Log("Type "+name+" not found ");
        return null;
    }

    void Update()
    {
        
    }
}
