/*
 * Extends the shared bot state lifecycle with walking, idling and dropping a customer's order,
 * which is passed as an untyped sender.
 */
using UnityEngine;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    interface IGarconActions : IActions
    {
        void Walk();

        void Idle();

        void RidCustomerOrder(object sender);
    }
}
