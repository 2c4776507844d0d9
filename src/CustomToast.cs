/*
 * Bundles one queued toast's prefab, sound effect and display seconds; the constructor only copies
 * its three arguments.
 */
using UnityEngine;

internal class CustomToast
{
    public GameObject toastPrefab;
    public AudioManager.SfxFile sfxFile;
    public float duration;

    public CustomToast(GameObject _toastPrefab, AudioManager.SfxFile _sfxFile, float _duration)
    {
        toastPrefab = _toastPrefab;
        sfxFile = _sfxFile;
        duration = _duration;
    }
}
