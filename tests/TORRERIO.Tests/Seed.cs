using System;

namespace TORRERIO.Tests
{
    /// <summary>
    /// The ids of the officers and the incident the server stand-in loads at start (stubs/CaptinServer/seed.json).
    /// </summary>
    public static class Seed
    {
        /// <summary>Maria Lopez, the incident commander (maria.lopez@metro.police).</summary>
        public static readonly Guid Maria = new Guid("0b000000-0000-4000-8000-000000000001");

        /// <summary>James Carter, the field officer the app logs in as (james.carter@metro.police).</summary>
        public static readonly Guid James = new Guid("0b000000-0000-4000-8000-000000000002");

        /// <summary>Aisha Khan, a field officer of James's team (aisha.khan@metro.police).</summary>
        public static readonly Guid Aisha = new Guid("0b000000-0000-4000-8000-000000000003");

        /// <summary>Tom Becker, an officer with a temporary password (tom.becker@metro.police).</summary>
        public static readonly Guid Tom = new Guid("0b000000-0000-4000-8000-000000000004");

        /// <summary>The open incident.</summary>
        public static readonly Guid Incident = new Guid("0c000000-0000-4000-8000-000000000001");
    }
}
