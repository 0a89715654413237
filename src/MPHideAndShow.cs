/*
 * Hides the main player and brings it back during a boss throw, with the reappear spot chosen by
 * whichever throw animation the boss is playing.
 */
using UnityEngine;

public class MPHideAndShow : MonoBehaviour
{
    public Transform showSpotLeft;

    public Transform showSpotTop;

    public Transform showSpotRight;

    public Animation bossAnim;

    public BossFightCity bossFight;

    public void Hide()
    {
        SharedInfo.mainPlayerController.Hide(SharedInfo.mainPlayer);
    }

    public void Show()
    {
        // If none of the three throw clips is playing, the player is not shown, but Throw is still
        // called.
        if (this.bossAnim.IsPlaying("Throw_Left"))
        {
            SharedInfo.mainPlayerController.Show(this.showSpotLeft.position);
        }
        else if (this.bossAnim.IsPlaying("Throw_Top"))
        {
            SharedInfo.mainPlayerController.Show(this.showSpotTop.position);
        }
        else if (this.bossAnim.IsPlaying("Throw_Right"))
        {
            SharedInfo.mainPlayerController.Show(this.showSpotRight.position);
        }
        this.bossFight.Throw();
    }
}
