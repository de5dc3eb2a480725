/*
 * A plain serializable record of a server environment's name, abbreviation, API path and content
 * path.
 */
using System;

namespace LANNOLIX.Build
{
    [Serializable]
    public class ServerEnv
    {
        public string envName = "";
        public string abbreviation = "";
        public string apiPath = "";
        public string contentPath = "";
    }
}
