/*
 * Unity component holding only a public integer index, with no behaviour.
 */
using UnityEngine;

public class CollectableFossil : MonoBehaviour
{
    public int index;
}
