/*
 * An empty MonoBehaviour that declares no members.
 */
using UnityEngine;

public class PlayerSaveData : MonoBehaviour
{
}
