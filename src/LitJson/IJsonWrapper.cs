/*
 * Declares WrapperFactory, a parameterless delegate that returns an IJsonWrapper.
 */
using System.Collections.Specialized;

using DictionaryObject = System.Collections.Specialized.IOrderedDictionary;

namespace LitJson {
  public delegate IJsonWrapper WrapperFactory();
}
