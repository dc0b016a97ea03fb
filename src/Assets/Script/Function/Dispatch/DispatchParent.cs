/*
 * Schedules timed waves of AI spawns around a matrix object. Push turns each record into a
 * DispatchUnit that holds its wave count, spawn count, interval and unit info. OnTick compares the
 * mission's cool time with each unit's due time, spawns a wave when it is due, and marks units
 * whose waves are spent. Marked units are dropped at the start of the next OnTick, so m_List is
 * never changed while it is being walked.
 */
using UnityEngine;
using System.Collections.Generic;

public class DispatchParent  {
    /* BEGIN DispatchUnit */
    public class DispatchUnit {
        public BaseInfo m_info = null;
        public int m_DispatchWave = -1;
        public int m_DispatchNum = -1;
        public float m_DispatchTime ;
        public float m_PreTime = -1;
        static Generator.FinishGenerator mu;

        /// <summary>
        /// Spawn offsets on the x/z plane around the matrix object. Index i % 5 wraps, so the sixth
        /// unit reuses the centre: Num 7 uses offsets 0,1,2,3,4,0,1.
        /// </summary>
        Vector2[] m_AiPos = new Vector2[5]
        {
            new Vector2(0, 0),
            new Vector2(-1.2f, -1.2f),
            new Vector2(-1.2f, 1.2f),
            new Vector2(1.2f, 1.2f),
            new Vector2(1.2f, -1.2f)
        };

        public DispatchUnit(DBCRecord rec) {
            m_DispatchWave = rec.get("Wave").intVal();
            // The first wave falls due once the cool time is at least its value when this unit was
            // built.
            m_DispatchTime = GameData.Mission.DefendMission.getCoolTime();

            m_DispatchNum = rec.get("Num").intVal();
            m_PreTime = rec.get("preTime").floatVal();
            int id = rec.get("id").intVal();
            int level = rec.get("level").intVal();
            m_info = BaseInfo.Gen(1, id, level);
        }

        public void DispatchAi(MatrixObject obj, CharacterContainer container) {
            Vector2 pos = new Vector2(
                obj.transform.position.x,
                obj.transform.position.z
            );
            
            for (int i = 0; i < m_DispatchNum; i++) {
                AIObject.GeneratorAI(container, m_info, pos + m_AiPos[i % 5], 
                    (GameObject obj1) => {
                }
                );
            }
            m_DispatchWave--;
            // Each wave pushes the next due time on by preTime. A unit built at 10 with preTime 5
            // falls due at 10, 15, 20.
            m_DispatchTime += m_PreTime;
        }
    }
    /* END DispatchUnit */

    MatrixObject m_Matrix = null;
    CharacterContainer m_Container = null;
    List<DispatchUnit> m_List = new List<DispatchUnit>();
    List<DispatchUnit> m_RemoveList = new List<DispatchUnit>();

    public DispatchParent(MatrixObject m, CharacterContainer container) {
        m_Matrix = m;
        m_Container = container;
    }

    public void Clear() {
        m_List.Clear();
        m_RemoveList.Clear();
    }

    public void OnTick() {        
        float cur_time = GameData.Mission.DefendMission.getCoolTime();

        DispatchUnit duunit = null;
        if (m_RemoveList.Count > 0) {
            for (int i = 0; i < m_RemoveList.Count; ++i) {
                duunit = m_RemoveList[i];
                m_List.Remove(duunit);
            }
            m_RemoveList.Clear();
        }
        

        for (int i = 0; i < m_List.Count; i++) {

            duunit = m_List[i];
            if (cur_time >= duunit.m_DispatchTime) {

                duunit.DispatchAi(m_Matrix, m_Container);
                // A unit with Wave 3 spawns three times. One read with Wave 0 or less still spawns
                // once and is then queued for removal.
                if (duunit.m_DispatchWave <= 0) {
                    m_RemoveList.Add(duunit);
                }
            }
        }
    }

    public void Push(DBCRecord rec) {
        DispatchUnit itm = new DispatchUnit(rec);
        m_List.Add(itm);
    }

    /// <summary>
    /// Counts units queued for removal until the next OnTick drops them.
    /// </summary>
    public int GetUnitCount() {
        return m_List.Count;
    }    
}
