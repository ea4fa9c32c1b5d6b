/*
 * Static slots for the server that workers call and the logged-in user's id, assigned before use.
 */
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.Client.Access.Proxy
{
    public static class ServerProvider
    {
        public static IServer Server { get; set; }
    }
}

namespace PELDEBEX.Client.Global
{
    public static class Global
    {
        public static System.Guid LoginUserId { get; set; }
    }
}
