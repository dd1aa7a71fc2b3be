namespace PriviZo.TcpModule
{
    /// <summary>
    /// Command codes. CREG to PUNREGRES are fixed at 0 to 7; the later members count on from there,
    /// CTSF being 8 and HRT_ACK 18, so inserting a member renumbers all that follow.
    /// </summary>
    public enum RoomServerCommand {
        //CLIENT REGISTER COMMAND
        CREG = 0,
        //CLIENT REGISTER COMMAND RESULT
        CREGRES = 1,
        //CLIENT UNREGISTER COMMAND
        CUNREG=2,
        //CLIENT UNREGISTER COMMAND RESULT
        CUNREGRES=3,
        //PPTSHELL REGISTER COMMAND
        PREG=4,
        //PPTSHELL REGISTER COMMAND RESULT
        PREGRES=5,
        //PPTSHELL UNREGISTER COMMAND
        PUNREG=6,
        //PPTSHELL UNREGISTER COMMAND RESULT
        PUNREGRES=7,

        //CLIENT TRANSFER FILE COMMAND
        CTSF,
        //CLIENT TRANSFER BYTES COMMAND
        CTBC,
        //CLIENT TRANSFERE FILE COMMAND ACK
        CTSFACK,

        //PPTSHELL TRANSFER FILE COMMAND
        PTSF,
        //PPTSHELL TRANSFER BYTES COMMAND
        PTBC,
        //PPTSHELL TRANSFERE FILE COMMAND ACK
        PTSFACK,

        //CLIENT STUTAS
        CST,
        //PPTSHELL STATUS
        PST,


        //HeartBeat Command
        HRT,
        //HRT ACK
        HRT_ACK

    }
}
