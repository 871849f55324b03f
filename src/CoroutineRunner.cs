/*
 * Empty MonoBehaviour that gives static code an object to start coroutines on.
 */
using UnityEngine;

public class CoroutineRunner : MonoBehaviour
{
}
