/*
 * Supplies a path-converting persistence decorator whose conversion step returns each relative
 * path unchanged, leaving all other handling to the base class.
 */
using Autofac;
using UnityEngine;

namespace RallaTor.Scripts.Core.Persistence
{
    [RegisterAttribute]
    public class RootPathConvertDecorator : PathConvertDecorator
    {
        public RootPathConvertDecorator(IPersistence persistence, PersistenceDirectory persistenceDirectory) : base(persistence, persistenceDirectory)
        {
        }

        protected override string ConvertRelativePath(string relativePath)
        {
            // Identity mapping: "saves/a.json" comes back as "saves/a.json", with no prefix added.
            return relativePath;
        }
    }
}
