/*
 * EquipmentModel declares no members of its own beyond AbstractEquipment.
 */
using DALTAVO.Abstraction;


namespace DALTAVO.Model.CloseJob
{
    public class EquipmentModel: AbstractEquipment
    {      
    }
    
}
