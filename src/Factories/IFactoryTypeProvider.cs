/*
 * Maps a Type to the name of a factory type, returned as a string.
 */
using System;

namespace Privobex.Factories
{
    public interface IFactoryTypeProvider
    {
        string GetFactoryTypeName(Type t);
    }
}
