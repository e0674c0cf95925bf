/*
 * Drives the ResourcePipeline with a FakeResolver that grants reservations unless told otherwise,
 * and checks the order of the quota calls it records in Quota.
 */
namespace Valrabex.Tests;

/// <summary>The quota gate's rules once a reservation is granted, and its refusal with nothing exceeded.</summary>
public class PipelineRuleTests {
    /// <summary>
    /// Status 201 is expected to commit and status 400 to roll back, each after the endpoint ran,
    /// with key-1 passed along to the reservation.
    /// </summary>
    [Theory, InlineData(201, "commit token"), InlineData(400, "rollback token")]
    public async Task AGrantedReservationRunsTheEndpointThenCommitsOrRollsBack(int status, string settled) {
        var resolver = new FakeResolver();
        var ran = false;

        var context = await Backend.Run(Backend.Scope(resolver: resolver), http => {
            ran = true;
            http.Response.StatusCode = status;
            return Task.CompletedTask;
        }, idempotencyKey: "key-1");

        Assert.True(ran);
        Assert.Equal(status, context.Response.StatusCode);
        Assert.Equal(["reserve acme documentsx1 key-1", settled], resolver.Quota);
    }

    [Fact]
    public async Task AnExceptionIsRolledBackAndRethrown() {
        var resolver = new FakeResolver();

        await Assert.ThrowsAsync<InvalidOperationException>(() => Backend.Run(Backend.Scope(resolver: resolver), _ => throw new InvalidOperationException("endpoint failed")));

        // No key was given, so the reserve line ends in a space. The rollback is recorded before
        // the endpoint's exception leaves Run.
        Assert.Equal(["reserve acme documentsx1 ", "rollback token"], resolver.Quota);
    }

    [Fact]
    public async Task ARefusalWithNothingExceededSaysFailedToReserve() {
        // Success is false and Exceeded is left unset, so the expected message is the generic one
        // instead of naming a resource.
        var resolver = new FakeResolver { Reservation = new() { Success = false } };

        var context = await Backend.Run(Backend.Scope(resolver: resolver), _ => throw new InvalidOperationException("a refused endpoint must not run"));

        Assert.Equal(402, context.Response.StatusCode);
        Assert.Equal("Failed to reserve resources.", Backend.Body(context).GetProperty("message").GetString());
    }
}
