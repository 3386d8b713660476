// Stand-in for the drag-and-drop asset's item component: marks an object that can be dragged
// onto a field. The drop itself is done by the host's `drag` command.
using UnityEngine;

public class DragAndDropItem : MonoBehaviour
{
}
