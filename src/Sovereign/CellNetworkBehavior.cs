/*
 * Runs on the server only and loads the local cell's layout from the PostgreSQL cells table. It
 * looks up the row whose cellName matches, turns its cellSchema through GizmoTools.ZipStr into the
 * cell's Constructor, and then calls LoadCell.
 */
using LiteDB;
using UnityEngine;
using UnityEngine.Networking;

namespace Sovereign
{
    public class CellNetworkBehavior : NetworkBehaviour {

        // Use this for initialization
        private void Start()
        {
            if (isServer)
            {
                var localCell = CellHelper.cell;

                Debug.Log(localCell.CellName);
                var name = localCell.CellName;

                // Doubling each single quote keeps a name such as O'Hara inside the SQL string
                // literal. A null name becomes an empty string.
                var safeCellName = (localCell.CellName ?? string.Empty).Replace("'", "''");
                var dt = PostgreSQLHandler.Query($"Select * FROM cells WHERE \"cellName\"='{safeCellName}';", null);
                foreach (System.Data.DataRow myData in dt.Rows)
                {
                    if ((string)myData["cellName"] == localCell.CellName)
                    {
                        localCell.Constructor = GizmoTools.ZipStr(myData["cellSchema"] as string);
                        localCell.LoadCell();
                    }
                }
                // Puts back the name read before loading, so the cell keeps its original name
                // whatever LoadCell sets.
                localCell.CellName = name;
            }

        }
        
        // Update is called once per frame
        private void Update()
        {

        }
    }
}
