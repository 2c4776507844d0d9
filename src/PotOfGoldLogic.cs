/*
 * Plays the squeaky jump sound effect when PlayMushroomJumpSound is called.
 */
using UnityEngine;

public class PotOfGoldLogic : MonoBehaviour {

    public void PlayMushroomJumpSound()
    {
        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.SqueekyJump,true);
    }
}
