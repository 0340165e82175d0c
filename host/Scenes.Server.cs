// The teacher's class server scene: ClassServer, the teacher's screen ("Canvas", MainMenu) with its
// pages (title, student list, recipes, running lesson), the mirrored head and hands of the student,
// and the kitchen the student's actions are replayed on. The teacher clicks the screen's buttons.
using System;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildServer()
        {
            GameObject kitchenPos = Obj("KitchenPos", null, 0, 0, 4.5f);
            BuildManager(kitchenPos, new Hand[0]);
            GameObject server = Obj("ClassServer", null);
            ClassServer classServer = server.AddComponent<ClassServer>();

            GameObject canvas = Obj("Canvas", null);
            MainMenu mainMenu = canvas.AddComponent<MainMenu>();
            GameObject title = Obj("Title", canvas);
            GameObject monitor = Obj("Monitor", canvas).Inactive();
            GameObject console = Obj("Console", canvas).Inactive();
            GameObject status = Obj("Status", canvas).Inactive();
            GameObject[] pages = { title, monitor, console, status };

            Click(title, "BtnStart", () => { classServer.OnStartServer(); Show(pages, 1); });
            Click(monitor, "BtnStop", () => { classServer.OnStopServer(); Show(pages, 0); });
            Click(monitor, "BtnExit", () => { classServer.OnExitServer(); Application.Quit(); });
            GameObject[] users = new GameObject[3];
            Text[] names = new Text[3];
            for (int i = 0; i < users.Length; i++)
            {
                int slot = i;
                users[i] = Click(monitor, "User" + i, () => { mainMenu.OnSelectUser(slot); Show(pages, 2); }).Inactive();
                names[i] = Obj("Name", users[i]).Text();
            }
            for (int i = 0; i < 7; i++)
            {
                int recipe = i;
                Click(console, "Recipe" + i, () => classServer.OnEmulation(recipe));
            }
            Click(console, "BtnBack", () => classServer.exitStudent());
            GameObject popup = BuildSettingPopup(canvas, classServer);
            Click(title, "BtnSetting", () => { popup.SetActive(true); classServer.OnChangeTab(0); });
            Click(status, "BtnStop", () => classServer.onStopGame());
            Text statusTitle = Obj("Title", status).Text();
            GameObject resultTab = Obj("Result", status).Inactive();
            mainMenu.Set("classServer", classServer).Set("objUser", users).Set("txtUser", names)
                .Set("txtStep", Obj("Step", status).Text()).Set("objResultTab", resultTab).Set("txtResult", Obj("Text", resultTab).Text());

            // The student's head and hands, moved by the sync packets.
            GameObject head = Obj("StudentHead", null, 0, 1.6f, 4.5f);
            GameObject left = Obj("StudentLeftHand", null, -0.2f, 1, 4.8f);
            GameObject right = Obj("StudentRightHand", null, 0.2f, 1, 4.8f);
            Obj("Hand(L)_Server", left);
            Obj("Hand(R)_Server", right);
            classServer.Set("txtStatusTitle", statusTitle).Set("objScene", pages).Set("userStatus", status).Set("popupPanel", popup)
                .Set("trans", new[] { head.transform, left.transform, right.transform }).Set("mainMenu", canvas);
            classServer.objMonitor = monitor;
            PlaceCook();
        }

        /// <summary>
        /// The settings window: four tabs (Btn, Menu and Set 1 to 4), the first two choosing the
        /// play modes (Set1: Item1/Item2, Set2: Item1 to Item3, each an "On" mark and an "OnBtn").
        /// </summary>
        static GameObject BuildSettingPopup(GameObject canvas, ClassServer classServer)
        {
            GameObject popup = Obj("Popup", canvas).Inactive();
            Obj("Text", Obj("window", popup).Inactive()).Text();
            GameObject bg = Obj("Bg", Obj("SettingPopup2", popup));
            for (int i = 1; i <= 4; i++)
            {
                int tab = i - 1;
                Click(bg, "Btn" + i, () => classServer.OnChangeTab(tab));
                Obj("Menu" + i, bg);
                GameObject set = Obj("Set" + i, bg);
                for (int item = 1; tab < 2 && item <= 2 + tab; item++)
                {
                    GameObject row = Obj("Item" + item, set);
                    Obj("On", row);
                    int choice = item - 1;
                    Click(row, "OnBtn", tab == 0 ? (Action)(() => classServer.Setting1(choice)) : () => classServer.Setting2(choice));
                }
                if (tab == 2) Obj("LicenseTxt", set);
            }
            Click(popup, "BtnClose", () => classServer.ClosePopup());
            return popup;
        }

        /// <summary>A button of the teacher's screen, calling the action when clicked.</summary>
        static GameObject Click(GameObject page, string name, Action onClick)
        {
            GameObject go = Obj(name, page);
            go.AddComponent<Button>().onClick.AddListener(() => onClick());
            return go;
        }

        static void Show(GameObject[] pages, int page)
        {
            for (int i = 0; i < pages.Length; i++) pages[i].SetActive(i == page);
        }
    }
}
