using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In game dialog class.
/// </summary>
[AddComponentMenu("IXTADOR Scripts/UI/In Game Dialog")]
public class InGameDialog : MonoBehaviour
{
    #region Class Members


    /// <summary>
    /// The instance.
    /// </summary>
    private static InGameDialog instance = null;


    /// <summary>
    /// The portrait type.
    /// </summary>
    public enum PORTRAIT_TYPE
    {
        OPERATOR = 0,
        PLAYER,
        WINGMAN,
        ENEMY1,
        ENEMY2,
        ENEMYBOSS1,
        ENEMYBOSS2
    }


    /// <summary>
    /// Time to float.
    /// </summary>
    public float TIME_TO_FLOAT = 0.5f;


    #endregion


    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {
    }


    /// <summary>
    /// Shows the text.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="time">Time.</param>
    /// <param name="pt">Portrait type.</param>
    public void ShowText(string text, float time = 0.0f, PORTRAIT_TYPE pt = PORTRAIT_TYPE.OPERATOR) {
        // for birth rolling-up.
        GameObject goExitObj = null;
        InGameDialogObj idoExitBirthObj = null;


        // for entering a new dialog object.
        List<int> dialogIndexList = new List<int>();


        // For same type rolling-up.
        foreach (Transform childTr in gameObject.transform) {
            InGameDialogObj ido = childTr.gameObject.GetComponent<InGameDialogObj>();

            if (ido != null) {
                if (ido.portraitType == pt) {
                    if (ido.IsHiding == false) {
                        goExitObj = childTr.gameObject;
                        idoExitBirthObj = ido;

                        dialogIndexList.Add(ido.Index);
                    }
                } else {
                    // Reserves a dialog index for a different type portrait dialog.
                    dialogIndexList.Add(ido.Index);
                }
            }
        }


        // Rolling-up.
        float timeToFloat = TIME_TO_FLOAT;
        if (goExitObj != null) {
            // for birth rolling-up.
            timeToFloat = 0.0f;
        } else {
            // Gets an index dynamically.
            int dialogIndex = 0;
            for (; dialogIndexList.Contains(dialogIndex); ++dialogIndex) {
            }

            GameObject goNewObj = NGUITools.AddChild(gameObject, Resources.Load("GUI/Templates/Dialog") as GameObject);
            GameObject goFrame = MwUtil.FindChildRecursive(goNewObj.transform, "DialogFrame").gameObject;
            float height = 100.0f;
            if (goFrame != null) {
                height = goFrame.transform.localScale.y * 1.0f;
            }
            goNewObj.transform.localPosition = new Vector3(
                goNewObj.transform.localPosition.x,
                (UITools.Instance.ScreenHeight / 2.0f) - (height / 2.0f) - (UITools.Instance.ScreenHeight / 20.0f) - ((height + 10.0f) * dialogIndex)); // make pos.
            idoExitBirthObj = goNewObj.AddComponent<InGameDialogObj>();
            idoExitBirthObj.Index = dialogIndex;
        }


        // Show text.
        idoExitBirthObj.ShowText(text, time, timeToFloat, pt);
    }


    /// <summary>
    /// Gets the instance.
    /// </summary>
    public static InGameDialog Instance {
        get {
            if(null == instance) {
                instance = (InGameDialog)FindObjectOfType(typeof(InGameDialog));
                if(null == instance) {
                    Debug.Log("Failed to get InGameDialog.Instance");
                }
            } 
            return instance;
        }
    }
}
