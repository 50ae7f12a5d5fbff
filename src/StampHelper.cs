/*
 * ShowStamp plays stampSound through an AudioSource that must sit on this object, then activates
 * the stamp object.
 */
using UnityEngine;

public class StampHelper : MonoBehaviour
{
    public GameObject stamp;
    public AudioClip stampSound;

    private AudioSource mySource;

    public void ShowStamp()
    {
        mySource = gameObject.GetComponent<AudioSource>();

        mySource.clip = stampSound;
        mySource.Play();

        stamp.SetActive(true);
    }
}
