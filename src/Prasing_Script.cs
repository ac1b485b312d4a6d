/*
 * Mutes its own AudioSource when sound effects are switched off, then destroys its GameObject 1.5
 * seconds after Start.
 */
using UnityEngine;

public class Prasing_Script : MonoBehaviour
{
    void Start()
    {
        if(Data_Manager.Instance.isSFXOn == false)
        {
            GetComponent<AudioSource>().enabled = false;
        }
        Invoke("Des", 1.5f);
    }

    private void Des()
    {
        Destroy(this.gameObject);
    }

    private void OnEnable()
    {
        
    }
}
