/*
 * Two research topic strings under a separate "RequestOnly." prefix, plus a ".*" ALL value.
 */
using UnityEngine;

namespace GalmeNo.Topic.API
{
    public class RequestOnly
    {
        public const string ALL = "RequestOnly.*";
        public const string ResearchLog = "RequestOnly.ResearchLog";
        public const string ResearchResponse = "RequestOnly.ResearchResponse";
    }
}
