using UnityEngine;

/// <summary>
/// A page of the store; the entries on it (StorePopulator) fill themselves each time they are
/// shown. A kind of page adds what it shows beside its entries.
/// </summary>
public class StoreFront : MonoBehaviour
{
}
