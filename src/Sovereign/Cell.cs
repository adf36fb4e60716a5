namespace Sovereign
{
    //the cell that a server hosts, built from its schema
    public class Cell : MJSON
    {
        [GizmoSerialize] public string CellName;

        //the zipped JSON schema of the cell
        public string Constructor;

        public void LoadCell()
        {
            MJSONFunctions.JSONDeserialize(this, GizmoTools.UnzipStr(Constructor));
        }
    }
}
