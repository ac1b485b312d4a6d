/*
 * Plays the game-clear ending: it marks the game over, stops the timer, fades in a background,
 * spins a shine and runs a scripted sequence on the cell. The cell moves to the center while
 * growing, flips by shrinking and regrowing its x scale, and shows its face. It then shrinks,
 * rises and brings in the ending popup, and finally flies off as the background fades, before the
 * result screen opens. The three coroutines run side by side from Start, and ShineRotate has no
 * exit of its own. All steps are fixed amounts per frame, so the timing follows the frame rate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndingCellScript : MonoBehaviour
{
    private Camera NGUI_Camera;
    private Camera Main_Camera;

    public GameObject m_Cell;
    public GameObject m_Shine;

    public Image m_BG;

    public GameObject m_CellSprite;
    public GameObject m_EyeSprite;
    public GameObject m_MouthSprite;

    public GameObject m_EndingPopup;

    // Use this for initialization
    void Start()
    {
        Data_Manager.Instance.isGameOver = true;
        Data_Manager.Instance.timer.Stop();

        Main_Camera = Camera.main;
        // Finds the camera as the child named Camera under the scene object named UI Root.
        NGUI_Camera = GameObject.Find("UI Root").transform.Find("Camera").GetComponent<Camera>();

        StartCoroutine("BGFadeIn");
        StartCoroutine("ShineRotate");
        StartCoroutine("MoveToCenter");


    }

    IEnumerator MoveToCenter()
    {
        float scale = 0.01f;
        yield return new WaitForSeconds(1f);
        // Runs while either axis is still away from zero; the loop ends once both are within
        // 0.015.
        while (Mathf.Abs(m_Cell.transform.position.x) > 0.015f || Mathf.Abs(m_Cell.transform.position.y) > 0.015f)
        {
            m_Cell.transform.position = Vector3.Slerp(m_Cell.transform.position, Vector3.zero, 0.02f);
            // Grows the cell by 0.01 a frame on every axis while x is under 2; it stops when
            // either x reaches 2 or the cell arrives.
            if (m_CellSprite.transform.localScale.x < 2f)
            {
                m_CellSprite.transform.localScale = new Vector3(m_CellSprite.transform.localScale.x + scale, m_CellSprite.transform.localScale.y + scale, m_CellSprite.transform.localScale.z + scale);
            }
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1f);

        float rotationSpeed = 0.1f;
        // Squeezes x by 0.1 a frame until it drops below zero; from an x of 2 that takes about 21
        // frames.
        while (m_CellSprite.transform.localScale.x >= 0f)
        {
            m_CellSprite.transform.localScale = new Vector3(m_CellSprite.transform.localScale.x - rotationSpeed, m_CellSprite.transform.localScale.y, m_CellSprite.transform.localScale.z);
            yield return new WaitForEndOfFrame();
        }
        if (Data_Manager.Instance.m_GetNumCell[11] >= 10)
        {
        }
        // Regrows x past 2 while y stays as it was, completing the flip.
        while (m_CellSprite.transform.localScale.x <= 2f)
        {
            m_CellSprite.transform.localScale = new Vector3(m_CellSprite.transform.localScale.x + rotationSpeed, m_CellSprite.transform.localScale.y, m_CellSprite.transform.localScale.z);
            yield return new WaitForEndOfFrame();
        }

        m_EyeSprite.SetActive(true);
        m_MouthSprite.SetActive(true);

        // Together with the next wait, this holds the face on screen for 1.5 seconds.
        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(1f);

        float scaleMinusSpeed = 0.01f;

        // Shrinks x and y by 0.01 a frame until x falls below 1.5; z is left unchanged.
        while (m_CellSprite.transform.localScale.x >= 1.5f)
        {
            m_CellSprite.transform.localScale = new Vector3(m_CellSprite.transform.localScale.x - scaleMinusSpeed,
                m_CellSprite.transform.localScale.y - scaleMinusSpeed, m_CellSprite.transform.localScale.z);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1f);

        float upSpeed = 0.007f;

        // Rises 0.007 world units a frame until y reaches 0.7.
        while (m_Cell.transform.position.y < 0.7f)
        {
            m_Cell.transform.position = new Vector3(m_Cell.transform.position.x, m_Cell.transform.position.y + upSpeed, m_Cell.transform.position.z);
            yield return new WaitForEndOfFrame();
        }

        ShowEndingPopup();

        // EndingPopupMove runs during these six seconds before the popup is hidden.
        yield return new WaitForSeconds(6f);

        m_Shine.SetActive(false);
        Data_Manager.Instance.m_EndingPopUp.SetActive(false);

        float cellUpSpeed = 0.1f;

        // Rises 0.1 a frame while lowering the background alpha by 0.1 a frame; from y = 0.7 this
        // takes about 14 frames.
        while (m_Cell.transform.position.y <= 2f)
        {
            m_Cell.transform.position = new Vector3(m_Cell.transform.position.x, m_Cell.transform.position.y + cellUpSpeed, m_Cell.transform.position.z);
            var color = m_BG.color;
            color = new Color(color.r, color.g, color.b, color.a-0.1f);

            m_BG.color = color;

            yield return new WaitForEndOfFrame();
        }

        Data_Manager.Instance.m_Continue_Count = 10;
        Data_Manager.Instance.GameOverScoreAnim();
        Data_Manager.Instance.OpenResult();
    }

    IEnumerator BGFadeIn()
    {
        float speed = 0.03f;

        // Raises alpha by 0.03 a frame and stops once it passes 1; from 0 that takes 34 frames and
        // ends at 1.02.
        while (m_BG.color.a <= 1f)
        {
            var color = m_BG.color;
            color = new Color(color.r, color.g, color.b, color.a+speed);

            m_BG.color = color;

            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator ShineRotate()
    {
        while (true)
        {
            // Adds one degree around z every frame until the object is disabled or destroyed.
            m_Shine.transform.rotation *= Quaternion.Euler(0, 0, 1f);

            yield return new WaitForEndOfFrame();
        }
    }

    void ShowEndingPopup()
    {
        Data_Manager.Instance.ShowEndingPopup();
        StartCoroutine("EndingPopupMove");
    }

    /// <summary>
    /// Drops the popup faster each frame until y passes -0.8, then bounces it up while its speed
    /// falls by twice the gravity. After that it drops again from a speed of 0.01 until y is below
    /// -0.3.
    /// </summary>
    IEnumerator EndingPopupMove()
    {
        var endingObj = Data_Manager.Instance.m_EndingPopUp.transform;

        float speed = 0.01f;
        float gravity = 0.002f;

        while (endingObj.position.y > -0.8f)
        {
            speed += gravity;
            endingObj.position = new Vector3(endingObj.position.x, endingObj.position.y - speed, endingObj.position.z);
            yield return new WaitForEndOfFrame();
        }

        while (speed > 0)
        {
            speed -= gravity * 2f;
            endingObj.position = new Vector3(endingObj.position.x, endingObj.position.y + speed, endingObj.position.z);
            yield return new WaitForEndOfFrame();
        }

        speed = 0.01f;
        while (endingObj.position.y >= -0.3f)
        {
            speed += gravity;
            endingObj.position = new Vector3(endingObj.position.x, endingObj.position.y - speed, endingObj.position.z);
            yield return new WaitForEndOfFrame();
        }
    }
}
