using UnityEngine;

namespace FenneFen.Minigames.HoloScramble{
public class HSMouse : MonoBehaviour
{
    public AudioClip mySound;
    public AudioSource audioSource;
    // Use this for initialization
    void Start()
    {
        // Replaces any Inspector-assigned source with this object's own AudioSource.
        this.audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Unity calls this only when the object has a Collider.
    /// </summary>
    void OnMouseEnter()
    {
        Debug.Log("Play_Audio");
        this.audioSource.PlayOneShot(this.mySound);
    }
}
}
