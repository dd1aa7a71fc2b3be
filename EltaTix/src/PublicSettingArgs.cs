/*
 * Event argument that carries one PublicSettingModel to its event's handlers.
 */
using System;

namespace EltaTix
{
    public class PublicSettingArgs : EventArgs
    {
        private PublicSettingModel _model;
        public PublicSettingModel Model
        {
            get { return _model; }
            set { _model = value; }
        }
    }
}
