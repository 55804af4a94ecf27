/*
 * Declares a single method that receives a state object of any type.
 */
namespace GarleTra
{
  public interface ISwitchable
  {
    void UtilizeState(object state);
  }
}
