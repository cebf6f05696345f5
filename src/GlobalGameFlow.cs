public class GlobalGameFlow
{
}
