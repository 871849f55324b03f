/*
 * When its particle system stops, the object returns under parentObject with zeroed local position
 * and rotation, or destroys itself if no parent is assigned.
 */
using UnityEngine;

public class HS_CallBackParent : MonoBehaviour
{
    [SerializeField]protected Transform parentObject;

    protected virtual void OnParticleSystemStopped()
    {
        if(parentObject != null)
        {
            this.transform.parent = parentObject;
            this.transform.localPosition = Vector3.zero;
            this.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
