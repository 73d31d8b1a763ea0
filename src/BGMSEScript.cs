using UnityEngine;

public class BGMSEScript : MonoBehaviour
{
    public AudioClip[] bgmList = new AudioClip[100];
    public AudioClip[] seList = new AudioClip[100];
    public int[] seVol = new int[100];
    /// <summary>
    /// Every sound effect volume defaults to 1, and only the listed indices are raised. Battle code
    /// passes these as the PlayOneShot volume scale, so values above 1 make those sounds louder.
    /// </summary>
    public void VolSet()
    {
        for (int i = 0; i < seVol.Length; i++)
        {
            seVol[i] = 1;
        }

        seVol[0] = 2;//tapmove
        seVol[1] = 2;//tapmove
        seVol[2] = 2;//tapmove

        seVol[3] = 2;//tap
        seVol[4] = 1;//cansel
        seVol[5] = 3;//error

        seVol[8] = 3;//error
        seVol[9] = 2;//equip
        seVol[10] = 4;//change
        seVol[11] = 2;//heal
        seVol[12] = 4;//legacy
        seVol[13] = 4;//lvup

        seVol[14] = 2;//end
        seVol[15] = 2;//bgmstop
        seVol[16] = 2;//bgmstart
        seVol[17] = 2;//open
        seVol[18] = 2;//close
        seVol[19] = 2;//go
        seVol[20] = 4;//legacy

        seVol[21] = 3;//damage

        seVol[22] = 2;//open
        seVol[23] = 2;//close
    }
}
