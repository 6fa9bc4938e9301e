/*
 * Base for controllers whose work is a single overridden Process method.
 */
namespace Brirerel.Web
{
    public abstract class DefaultController : ApiController
    {
        public DefaultController() : base(c => { ((DefaultController)c).Process(); }, null)
        {

        }

        public abstract void Process();
    }
}
