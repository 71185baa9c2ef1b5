/*
 * The damage proofs of one entity: a flag per DamageType, in the order of SET_ENTITY_PROOFS.
 * SetAll applies them to the entity. The one-argument constructor holds them all off.
 */
using GTA;
using GTA.Native;

namespace ScriptBase.GameManagement
{
    public class DamageProofs
    {
        readonly Entity _entity;
        readonly bool[] _proofs;

        public DamageProofs(Entity entity) : this(entity, false, false, false, false, false, false, false, false)
        {
        }

        public DamageProofs(Entity entity, bool bulletProof, bool fireProof, bool explosionProof, bool collisionProof, bool meleeProof, bool unk, bool unk1, bool drownProof)
        {
            _entity = entity;
            _proofs = new[] { bulletProof, fireProof, explosionProof, collisionProof, meleeProof, unk, unk1, drownProof };
        }

        public void SetAll()
        {
            Function.Call(Hash.SET_ENTITY_PROOFS, _entity.Handle, _proofs[0], _proofs[1], _proofs[2], _proofs[3], _proofs[4], _proofs[5], _proofs[6], _proofs[7]);
        }
    }
}
