/*
 * Holds one command with its index, an untyped payload and a head-tag flag, all as public mutable
 * fields set by the constructor.
 */
namespace PriviZo.FlyingText3D
{
    public class CommandData
    {
        public int index;
        public Command command;
        public object data;
        public bool isHeadtag = false;

        public CommandData(int index, Command command, object data, bool isHeadtag)
        {
            this.index = index;
            this.command = command;
            this.data = data;
            this.isHeadtag = isHeadtag;
        }
    }
}
