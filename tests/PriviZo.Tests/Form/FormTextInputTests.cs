using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Form;
using PriviZo.Form.Events;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Form
{
    public class FormTextInputTests
    {
        [Fact]
        public void TypingInACellThatGrowsMakesItsRowTaller()
        {
            var form = FormTests.CreateTable();
            ItemText shown = null;
            FormEventManager.Instance.ShowTextInputEvent = (text, page, show) => shown = text;
            var item = form.VerticalContentList[1].FormItemList[1];

            FormDisplayManager.Instance.ShowTextInput(item);
            Assert.Same(item.itemFormCell.itemText, shown);
            Assert.Same(item, FormDisplayManager.Instance.CurrentEditeCell);

            // The input writes three lines into the cell and regenerates it.
            var data = item.cellData.CellFillStr.Text;
            ItemText.ReplaceText("1815\n1816\n1817", data);
            shown.UpdateText(false);
            FormEventManager.Instance.On3DTextValueChangedEvent(shown.TransModel, data.Text);

            // The row takes the rendered text's height with its padding.
            var info = shown.TransModel.GetComponentInChildren<TextObjectInfo>();
            float limit = form.itemDataForm.LimitHeightForStr[1];
            Assert.Equal(info.realHeight + info.padding.Vertical, limit);
            Assert.True(limit > 64);
            Assert.Equal(limit, item.CurrentTrans.sizeDelta.y);
            Assert.Equal(32 + limit, form.TableSize.y);
            // Another cell's text leaves the row alone.
            FormEventManager.Instance.On3DTextValueChangedEvent(form.VerticalContentList[0].FormItemList[0].itemFormCell.itemText.TransModel, "Name");
            Assert.Equal(32 + limit, form.TableSize.y);
        }
    }
}
