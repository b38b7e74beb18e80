/*
 * Shares process-wide static state: two reusable StringBuilders, a list of callbacks, and
 * adjustable values for screen height, spawn counts and left and right horizontal positions.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class CommonInfo {
    #region constructer

    public static System.Text.StringBuilder SB1 = new System.Text.StringBuilder();
    public static System.Text.StringBuilder SB2 = new System.Text.StringBuilder();

    public static List<Action> Callback_List = new List<Action>();
    public static int BASE_SCREEN_HEIGHT = 1280;
    public static int FOOTHOLD_CREATE_COUNT = 30;
    public static int HOMINGCOIN_CREATE_COUNT = 10;
    /// <summary>
    /// The left and right positions mirror each other around zero and sit 480 units apart.
    /// </summary>
    public static float LEFT_POSITION = -240f;
    public static float RIGHT_POSITION = 240f;

    #endregion

    #region visible in editor methods

    #endregion

    #region init

    #endregion

    #region Editor UI callback

    #endregion

    #region public methods

    #endregion

    #region private methods

    #endregion
}
