/*
 * Empty client script; $safeprojectname$ is replaced when the template is instantiated.
 */
using CitizenFX.Core;

namespace $safeprojectname$
{
    public class ClientScript : BaseScript
    {
        public ClientScript()
        {

        }
    }
}
