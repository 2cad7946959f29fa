/*
 * Holds the name, comment and archive texts plus the story index of one list or archive entry.
 */
using UnityEngine;
using UnityEngine.UI;
using Util.UI.Text.TextController;
using Util.Sounds;

public class ListArchiveController : MonoBehaviour
{
    public Text Name;
    public Text Comment;
    public Text ArchiveText;
    public int Index;
}
