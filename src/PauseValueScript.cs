/*
 * Holds the pause panel's control references, which PauseScript uses to attach its click handlers.
 */
using UnityEngine;

public class PauseValueScript : MonoBehaviour {
    
    public UIButton Close; //退出
    public UILabel QQ;
    public UILabel LoadGame;
    public UILabel Activity;
    public UILabel OpenAudio;
    public UILabel CloseAudio;
}
