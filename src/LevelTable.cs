/*
 * Level asset holding a list of floor rows. Each row gives the road type, slope, step, horizontal
 * angle, an optional gimmick and three free parameters whose meaning depends on the road type.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "traffic-run/Create LevelTable", fileName = "LevelTable")]
public class LevelTable : ScriptableObject {
    [System.Serializable]
    public class Floor {
        [SerializeField] public LineType lineType;
        [SerializeField] public int slopeAngle; //上り下り角度
        [SerializeField] public int step;       //段差の段
        [SerializeField] public int horizontalAngle;//横の角度
        [SerializeField] public BaseGimmick myGimmick;   //ギミック
        [SerializeField] public int freeParam1;  //道の種類別の自由枠1
        [SerializeField] public int freeParam2;  //道の種類別の自由枠2
        [SerializeField] public float freeParam3;  //道の種類別の自由枠3

        /// <summary>
        /// Everything but the type and slope starts at zero, with no gimmick.
        /// </summary>
        public Floor(LineType type, int _slope) {
            lineType = type;
            slopeAngle = _slope;
            step = horizontalAngle = 0;
            freeParam1 = freeParam2 = 0;
            freeParam3 = 0;
            myGimmick = null;
        }
    }

    [SerializeField, Header("種類 | 傾斜角度 | 段差 | 横角度 | ギミック | 自由枠1 | 自由枠2 | 自由枠3 |"), OneLine.OneLine]
    public List<Floor> floorList;

    /// <summary>
    /// Shares the source's list instance instead of copying it, so edits through either table show
    /// in both.
    /// </summary>
    public void Copy(LevelTable org) {
        floorList = org.floorList;
    }

    public int MaxFloorCount {
        get {
            return floorList.Count;
        }
    }
}
