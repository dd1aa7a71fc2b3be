using _3DPPT_IMAGE;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for a formula edit: the formula and its rendered image file before and after.
    /// </summary>
    public class UndoRedoItemMathModify : UndoRedoOperation
    {
        private ItemMathComp mathComp;
        private string oldResFile;
        private string oldPath;
        private string newResFile;
        private string newPath;
        private string oldFormula;
        private string newFormula;

        public UndoRedoItemMathModify(ItemMathComp math, string oldResFile, string oldPath, string newResFile, string newPath, string oldFormula, string newFormula)
        {
            mathComp = math;
            this.oldResFile = oldResFile;
            this.oldPath = oldPath;
            this.newResFile = newResFile;
            this.newPath = newPath;
            this.oldFormula = oldFormula;
            this.newFormula = newFormula;
        }

        public override void Undo()
        {
            Apply(oldResFile, oldPath, oldFormula);
        }

        public override void Redo()
        {
            Apply(newResFile, newPath, newFormula);
        }

        private void Apply(string resFile, string path, string formula)
        {
            var data = mathComp.Data as ItemDataMath;
            if (data == null)
            {
                return;
            }
            data.ResFile = resFile;
            data.AbsolutePath = path;
            data.Formula = formula;
            mathComp.ReflushMath();
        }
    }
}
