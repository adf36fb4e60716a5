namespace Sovereign
{
    //the status that a routine is called with
    public static class Constants
    {
        public const int ACTIONRUN = 0;
        public const int ACTIONSTART = 1;
        public const int ACTIONSTOP = 2;
    }
}
