/*
 * Stores an Inspector-set money amount that other scripts can only read.
 */
using UnityEngine;

public class Price : MonoBehaviour
{
    [SerializeField]
    int money;
    public int Money { get { return money; } }
}
