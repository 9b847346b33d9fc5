/*
 * Declares DailyQuest as a MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using Backend;
using Backend.Models;
using Core;
using Scenes.MainMenu;
using Scenes.Collection;
using Utils;
using Audio;
using UI.PopUp;
using SimpleJSON;
using UnityEngine.SceneManagement;
using UI;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Scenes.FreeMode
{
    public class DailyQuest : MonoBehaviour
    {

    }
}
