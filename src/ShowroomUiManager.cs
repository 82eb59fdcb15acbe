/*
 * Passes the showroom's exit button press to the showroom controller's exit.
 */
using UnityEngine;

public class ShowroomUiManager : BaseUiManager
{
    public void exitPressed()
    {
        ShowroomController.instance.exit();
    }
}
