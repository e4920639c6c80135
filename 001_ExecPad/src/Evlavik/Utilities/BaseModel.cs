using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Evlavik.Utilities
{
  /// <summary>
  /// Base class of the models: raises PropertyChanged when a property is set to a new value.
  /// </summary>
  public class BaseModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
      if (EqualityComparer<T>.Default.Equals(field, value))
      {
        return;
      }
      field = value;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
