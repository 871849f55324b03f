using UnityEngine;

// 관통
public class PenetrationHandler
{
}
