/*
 * Three product kinds; Count closes the list and equals 3, the number of values before it.
 */
using UnityEngine;

public enum ProductTypes
{
    ShipRepairs,
    EMP,
    Mines,
    Count
}
