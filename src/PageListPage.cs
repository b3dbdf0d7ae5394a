/*
 * Base of the lobby's pages that LobbyStage switches (PagePVP).
 */
using UnityEngine;

public class PageListPage : MonoBehaviour
{
}
