/*
 * Opens the fixed support web page in the system browser when clicked.
 */
using UnityEngine;

public class SupportButtonController : MonoBehaviour
{
    public void clicked()
    {
        Application.OpenURL("https://support.example/#support");
    }
}
