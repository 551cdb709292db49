namespace DalbeMex.RSS
{
}
