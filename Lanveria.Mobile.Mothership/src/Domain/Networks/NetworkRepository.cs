/*
 * Declares network storage with lookup by id, two listings (one taking a home network id), saving
 * and clearing.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    public interface NetworkRepository
    {
        Network Get(string networkId);
        List<Network> GetAll();
        List<Network> GetAll(string homeNetworkId);
        void Save(Network network);
        void Clear();
    }
}
