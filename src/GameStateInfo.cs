/*
 * Pairs the current game state with the state before it in a serializable holder; nothing here
 * updates them, so callers must keep both in step.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GameStateInfo
{
    #region constructer

    public GameState beforeState;
    public GameState currentState;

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
