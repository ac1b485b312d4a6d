/*
 * Records where a drag starts and, when it ends, turns the screen difference into one of four
 * directions, keeps it in drag_Direction and passes it to the block creator's MovePanel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// The board's input: a drag becomes the direction of its longer axis, handed to the board.
public class Touch_Manager : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public DRAG_DIRECTION drag_Direction = DRAG_DIRECTION.NONE;

    private Vector2 m_StartPos;

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_StartPos = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float dx = eventData.position.x - m_StartPos.x;
        float dy = eventData.position.y - m_StartPos.y;
        // A drag that ends where it began makes no move.
        if (dx == 0 && dy == 0)
        {
            return;
        }

        // Ties go to the vertical axis: dx = 5 and dy = -5 give DOWN.
        if (Mathf.Abs(dx) > Mathf.Abs(dy))
        {
            drag_Direction = dx > 0 ? DRAG_DIRECTION.RIGHT : DRAG_DIRECTION.LEFT;
        }
        else
        {
            drag_Direction = dy > 0 ? DRAG_DIRECTION.UP : DRAG_DIRECTION.DOWN;
        }
        Data_Manager.Instance.m_BlockCreate_Manager.MovePanel(drag_Direction);
    }
}
