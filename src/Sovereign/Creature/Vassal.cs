namespace Sovereign.Creature
{
    //a creature that serves the player who owns it
    public class Vassal : NetworkCreature
    {
        public uint _owner;

        public uint Owner
        {
            get { return _owner; }
            set
            {
                _owner = value;
                creature.owner = value;
            }
        }

        //runs the behavior tree while the vassal is active
        private void Update()
        {
            creature.behavior.UpdateBehavior();
        }
    }
}
