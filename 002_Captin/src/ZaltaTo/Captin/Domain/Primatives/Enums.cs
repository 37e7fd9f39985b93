/*
 * Map type names as string constants, suited to the string MapType fields on MapDetails and
 * GridMap.
 */
namespace ZaltaTo.Captin.Domain.Primatives
{
    public class Enums
    {
        public Enums()
        {
        }

        public static class EnumMapTypes
        {
            public const string Annotated = "Annotated";
            public const string Grid = "Grid";
            public const string CrimeScene = "CrimeScene";
        }
    }
}
