/*
 * Moves the player by how far the held pointer has been dragged from where the hold began, with
 * screen x and y becoming world x and z. The held flag and the origin are kept on InGameUIManager.
 * On release it clears both and stops the player once.
 */
using UnityEngine;

public class VirtualJoystick : MonoBehaviour
{
    private void Update()
    {
        InGameUIManager ui = InGameUIManager.instance;
        if (Input.GetMouseButton(0))
        {
            if (!ui.isClickedMoveJoystick)
            {
                ui.isClickedMoveJoystick = true;
                ui.moveJoystickLastPos = Input.mousePosition;
            }
            // Held from (100, 100) to (130, 80), the drag is (30, -20), so Move gets (30, 0, -20).
            Vector2 drag = (Vector2)Input.mousePosition - ui.moveJoystickLastPos.Value;
            GameManager.instance.playerInGame.Move(new Vector3(drag.x, 0f, drag.y));
        }
        else if (ui.isClickedMoveJoystick)
        {
            ui.isClickedMoveJoystick = false;
            ui.moveJoystickLastPos = null;
            GameManager.instance.playerInGame.Move(Vector3.zero);
        }
    }
}
