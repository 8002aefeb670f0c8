/*
 * Serializable field colours and game phases. Code indexes by FieldColor's numeric value, as in
 * FieldColorIds[(int)FieldColor.Castle].
 */
using System;

namespace garvoVo.Logic.BVB.Model
{
    [Serializable]
    public enum FieldColor
    {
        Pasture = 0,
        River,
        City,
        Mountain,
        Knowledge,
        Castle,
        NUM_FIELD_COLORS
    }

    [Serializable]
    public enum GamePhase
    {
        EndPhase = 0,
        StartPhase,
        ChooseMapPlaceCastle,
        PhaseSetup,
        RoundStart,
        PlayerTurn
    }
}
