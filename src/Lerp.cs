/*
 * Declares an empty MonoBehaviour type nested inside a static class, with no fields or behaviour.
 */
using UnityEngine;

public static class Lerp
{
    public class LerpClass : MonoBehaviour
    {
    }
}
