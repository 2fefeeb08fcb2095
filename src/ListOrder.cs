/*
 * Holds an order's coins object, id and food ids; checkCus resets to false on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListOrder : MonoBehaviour {

    public GameObject Coins;
    public int OrderID = 0;
    public int[] idFood;

    public bool checkCus = false;

    void OnEnable()
    {
        checkCus = false;
    }

    public static ListOrder instance = null;
    void Awake () {
        instance = this;
    }
}
