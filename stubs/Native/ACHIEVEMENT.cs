// Stand-in for the project's Play Games achievement ids (ACHIEVEMENT), which only Native_Manager takes.
public enum ACHIEVEMENT
{
    SuperCell_2,
    SuperCell_4,
    SuperCell_8,
    SuperCell_16,
    SuperCell_32,
    SuperCell_64,
    SuperCell_128,
    SuperCell_256,
    SuperCell_512,
    SuperCell_1024,
    SuperCell_2048,
    SuperCell_4096
}
