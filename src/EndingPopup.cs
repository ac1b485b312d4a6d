/*
 * Game-clear popup on the UI canvas. A character numbered 4096 is placed over the cleared board
 * cell and flown to a destination while growing to 1.5 times its size. The popup's animator gets
 * its action trigger as the character nears the destination. Close plays the close animation and,
 * once the animator leaves ending_close, opens the result screen.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EndingPopup : MonoBehaviour
{
    public RectTransform cellEli;
    public RectTransform Destination;

    public RectTransform canvasRoot;

    public Panel_Script targetPanel;

    public Animator animator;

    void Start()
    {
        cellEli.gameObject.SetActive(false);
        Data_Manager.Instance.isGameOver = true;
        Data_Manager.Instance.timer.Stop();
        StartCoroutine(MoveEli());
    }

    public void Close()
    {
        StartCoroutine(_Close());
    }

    IEnumerator _Close()
    {
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        animator.SetTrigger("close");

        yield return 0;

        // The one-frame wait above gives the close trigger a frame before this check of
        // ending_close starts.
        yield return new WaitWhile(()=> animator.GetCurrentAnimatorStateInfo(0).IsName("ending_close"));

        cellEli.gameObject.SetActive(false);
        Data_Manager.Instance.m_Continue_Count = 10;
        Data_Manager.Instance.GameOverScoreAnim();
        Data_Manager.Instance.OpenResult();
    }

    IEnumerator MoveEli()
    {
        yield return StartCoroutine(GameClear(targetPanel));
    }

    IEnumerator GameClear(Panel_Script script)
    {
        Vector2 cellPos = script.Pos;
        int blockNum = 4096;

        RectTransform goRect = cellEli;

        UICharacter character = cellEli.GetComponent<UICharacter>();
        character.defaultNum = blockNum;

        // The cell's world position goes through the game camera's viewport into the UI camera's
        // world space, so the character appears over that cell.
        Vector3 pos = Data_Manager.Instance.m_BGPanel_Manager.m_BG_List[(int)cellPos.x, (int)cellPos.y].transform.position;

        pos = MainSceneScript.Instance.camGame.WorldToViewportPoint(pos);
        goRect.position = MainSceneScript.Instance.camUI.ViewportToWorldPoint(pos);

        goRect.localScale = Vector3.one;


        Vector3 DesPosition = Destination.position;

        goRect.localScale = Vector3.one;
        Vector3 targetScale = Vector3.one;

        cellEli.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);

        float distance = 99f;
        while (distance > 0.01f)
        {
            // Each frame eases position toward the destination and scale toward 1.5; the loop ends
            // within 0.01 of the destination.
            goRect.position = ExpEase.Out(goRect.position, DesPosition);
            goRect.localScale =  ExpEase.Out(goRect.localScale, targetScale * 1.5f);

            distance = Vector3.Distance(goRect.position, DesPosition);
            // Inside 1 unit, the trigger fires only while the animator is in ending_waiting, so it
            // does not repeat once the state changes.
            if(distance < 1f)
            {
                if(animator.GetCurrentAnimatorStateInfo(0).IsName("ending_waiting"))
                {
                    animator.SetTrigger("action");
                }
            }

            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact destination to close the gap of under 0.01 left by the loop.
        goRect.position = DesPosition;
    }
}
