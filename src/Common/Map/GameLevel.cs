/*
 * Declares shared enums for level kinds, call results and matrix state and type, plus two plain
 * data structs: a camera placement and a trap location keyed by scene and cell.
 */
using UnityEngine;

public enum MT_TYPE
{
    MT_MAIN,
    MT_SELF,
    MT_OTHER,
    MT_COPY,
    MT_COPYEDITOR,
    MT_EXPERIENCE,
    MT_PERSONALBOSS,
    MT_WORLDBOSS,
    MT_OTHERTACTIC,
    MT_DEFEND,
    MT_LEAGUETACTIC,
    MT_LEAGUETACTICVIEW,
    MT_LEAGUEINVADE,
    MT_LEAGUESIEGE,
}

public enum GC_RESULT
{
    GC_OK,
    GC_FAIL,
    GC_RUN,
    GC_WAIT,
}

public enum MatrixState
{
    Matrix_Show,
    Matrix_Hide,
    Matrix_Disable,
}

public enum MatrixType
{
    Matrix_Normal,
    Matrix_City,
}

public struct CameraPoint
{
    public Vector3 position;
    public float distance;
    public float direction;
    public float pitch;
    public float speed;
}

public struct trapInfo
{
    public int SenceID;
    public int cellID;
    public int TrapID;
}
